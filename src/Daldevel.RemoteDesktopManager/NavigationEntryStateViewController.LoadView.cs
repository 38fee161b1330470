using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class NavigationEntryStateViewController
	{
		private static readonly string[] StateColumns = { "connectionName", "group", "state", "user" };

		private static readonly (string Title, string Action)[] StateMenuItems =
		{
			(UIResources.mnuCheckIn, "miCheckIn_Click:"), ("Release lock", "miReleaseLock_Click:"), ("Flag as closed", "miFlagAsClosed_Click:"),
			("Locate in navigation pane", "miLocateNavPane_Click:"), (UIResources.mnuRefresh, "miRefresh_Click:"), (UIResources.cbShowAll, "miShowAll_Click:"),
			("Show check out", "miShowCheckOut_Click:"), ("Show lock edit", "miShowLockEdit_Click:"), ("Show running", "miShowRunning_Click:"),
		};

		/// <summary>
		/// The nib's table of the states, its rows the array controller's, which holds the states listed and the rows the user
		/// selects, and its menu.
		/// </summary>
		public override void LoadView()
		{
			tvStateEntries = new NSTableView();
			tvStateEntries.AddColumn(new NSTableColumn("image"));
			foreach (var key in StateColumns)
			{
				tvStateEntries.AddColumn(new NSTableColumn(key));
			}

			base.LoadView();
			foreach (var key in StateColumns)
			{
				tvStateEntries.FindTableColumn((NSString)key).Bind((NSString)"value", acStateEntries, "arrangedObjects." + key, null);
			}

			acStateEntries.Bind((NSString)"content", this, "statesConnections", null);
			tvStateEntries.Bind((NSString)"selectionIndexes", acStateEntries, "selectionIndexes", null);
			var items = new[] { miCheckIn, miReleaseLock, miFlagAsClosed, miLocateNavPane, miRefresh, miShowAll, miShowCheckOut, miShowLockEdit, miShowRunning };
			for (var i = 0; i < items.Length; i++)
			{
				items[i].Title = StateMenuItems[i].Title;
				items[i].Action = new Selector(StateMenuItems[i].Action);
				items[i].Target = this;
				cmStateEntry.AddItem(items[i]);
			}

			View.AddSubview(tvStateEntries);
		}
	}
}
