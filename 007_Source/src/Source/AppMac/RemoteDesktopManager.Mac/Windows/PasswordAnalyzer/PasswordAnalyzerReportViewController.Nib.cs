using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	// What its nib holds besides the outlets the loader makes: the table of the entries, with the columns of their name
	// and folder, which show the rows its array controller arranges from sessionDataListModel, and the pwned column.
	public partial class PasswordAnalyzerReportViewController
	{
		private static readonly string[] SessionColumns = { "name", "group" };
		private static readonly string[] SessionColumnTitles = { UIResources.lblName, UIResources.gbFolder };

		public override void LoadView()
		{
			tvSessions = new NSTableView();
			for (var i = 0; i < SessionColumns.Length; i++)
			{
				tvSessions.AddColumn(new NSTableColumn(SessionColumns[i]) { Title = SessionColumnTitles[i] });
			}

			tvSessions.AddColumn(new NSTableColumn("pwned") { Title = UIResources.lblPwned });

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
