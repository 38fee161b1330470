using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	// What its nib holds besides the outlets the loader makes: the table of the entries, with the columns of their name
	// and folder, which show the rows its array controller arranges from sessionDataListModel, and the pwned column,
	// whose prototype cell holds a password quality view.
	public partial class PasswordAnalyzerReportViewController
	{
		private static readonly (string Key, string Title)[] SessionColumns = { ("name", UIResources.lblName), ("group", UIResources.gbFolder) };

		public override void LoadView()
		{
			tvSessions = new NSTableView();
			foreach (var column in SessionColumns)
			{
				tvSessions.AddColumn(new NSTableColumn(column.Key) { Title = column.Title });
			}

			tvSessions.AddColumn(new NSTableColumn("pwned") { Title = UIResources.lblPwned });
			tvSessions.RegisterPrototype("pwned", () =>
			{
				var cell = new NSTableCellView();
				cell.AddSubview(new Client.Controls.PasswordQualityView());
				return cell;
			});

			base.LoadView();
			acSessions.Bind("content", this, "sessionDataListModel", ObjectHelper.NSDictionaryEmpty);
			foreach (var column in SessionColumns)
			{
				tvSessions.FindTableColumn((NSString)column.Key).Bind((NSString)"value", acSessions, "arrangedObjects." + column.Key, null);
			}

			View.AddSubview(tvSessions);
		}
	}
}
