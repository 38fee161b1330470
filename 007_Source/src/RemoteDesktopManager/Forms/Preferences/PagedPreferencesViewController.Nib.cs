using Client;

namespace Daldevel.RemoteDesktopManager
{
	public partial class PagedPreferencesViewController
	{
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			tcPreferencesTabs.Bind("content", this, "preferencesTabsModel.ContentArray", ObjectHelper.NSDictionaryEmpty);
			tvPreferencesTabs.Bind("selectedIndex", this, "currentTabIndex", ObjectHelper.NSDictionaryEmpty);
		}
	}
}
