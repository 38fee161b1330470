using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	// What its nib holds besides the outlets the loader makes: the table of the entries, with the columns of their name
	// and folder, which show the rows its array controller arranges from sessionDataListModel, and the pwned column.
	public partial class PasswordAnalyzerReportViewController
	{
		private static readonly string[] SessionColumns = { "name", "group" };

		public override void LoadView()
		{
			tvSessions = new NSTableView();
			foreach (var key in SessionColumns)
			{
				tvSessions.AddColumn(new NSTableColumn(key));
			}

			tvSessions.AddColumn(new NSTableColumn("pwned"));

			base.LoadView();
			acSessions.Bind("content", this, "sessionDataListModel", ObjectHelper.NSDictionaryEmpty);
			foreach (var key in SessionColumns)
			{
				tvSessions.FindTableColumn((NSString)key).Bind((NSString)"value", acSessions, "arrangedObjects." + key, null);
			}

			View.AddSubview(tvSessions);
		}
	}
}
