using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class EmbeddedVMwareConsoleViewController
	{
		private static readonly (string Key, string Title)[] MachineColumns =
		{
			("name", UIResources.lblName), ("status", UIResources.lblStatus), ("cpuUsageMhz", UIResources.lblProcessor), ("hostMemoryMb", UIResources.lblHostMemory),
			("guestMemoryPercent", UIResources.lblGuestMemory), ("path", UIResources.lblPath), ("note", UIResources.lblNote),
		};

		/// <summary>The nib's columns of the virtual machines, the filter field, the Auto refresh box and the spinner shown while refreshing.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var column in MachineColumns)
			{
				var tableColumn = new NSTableColumn(column.Key) { Title = column.Title };
				ItemsTable.AddColumn(tableColumn);
				tableColumn.Bind((NSString)"value", ItemsController, "arrangedObjects." + column.Key, null);
			}

			var filter = new NSSearchField { PlaceholderString = UIResources.gbSearch };
			filter.Bind("value", this, "filter", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(filter);
			var autoRefresh = new NSButton { Title = UIResources.lblAutoRefresh };
			autoRefresh.SetButtonType(NSButtonType.Switch);
			autoRefresh.Bind("value", this, "autoRefresh", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(autoRefresh);
			loadingSpinner.Bind("hidden", this, "isRefreshing", NegateBooleanOptions());
		}
	}
}
