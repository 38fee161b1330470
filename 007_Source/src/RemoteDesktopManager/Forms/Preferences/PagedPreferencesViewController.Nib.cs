// PagedPreferencesViewController: the bindings its nib makes: the side bar's tree controller lists the pages' names
// (preferencesTabsModel), and the tab view shows the page chosen there (currentTabIndex).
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
