using AppKit;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class NavigationEntryStateViewController
	{
		private static readonly string[] StateColumns = { "connectionName", "group", "state", "user" };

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

			View.AddSubview(tvStateEntries);
		}
	}
}
