using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class InventoryReportOptionsViewController
	{
		/// <summary>The nib's boxes of the sections the report shows, bound to the options.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var option in new[] { (UIResources.lblShowSystemInformation, "ShowSystemInformations"), (UIResources.gbLogicalDrives, "ShowLogicalDrives"), (UIResources.gbNetworkAdapters, "ShowNetworkAdapters"), (UIResources.gbLocalAccounts, "ShowLocalAccounts"), (UIResources.lblShowProducts, "ShowProducts"), (UIResources.lblShowWindowsHotFixes, "ShowWindowsHotFixs") })
			{
				var box = new NSButton { Title = option.Item1 };
				box.SetButtonType(NSButtonType.Switch);
				box.Bind("value", this, "inventoryReport." + option.Item2, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(box);
			}
		}
	}
}
