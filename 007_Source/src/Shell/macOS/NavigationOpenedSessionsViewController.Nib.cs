// NavigationOpenedSessionsViewController: what its nib holds besides the outlets the loader makes: the tab view of the
// three lists, the sessions of this application, those the data source's log holds, and the state entries.
namespace Daldevel.RemoteDesktopManager
{
	public partial class NavigationOpenedSessionsViewController
	{
		public override void LoadView()
		{
			tabsView = NibTabs.TabView(3);
			base.LoadView();
			tabsView.Items[0].View.AddSubview(tvList);
			tabsView.Items[1].View.AddSubview(tvListGlobal);
			tabsView.Items[2].View.AddSubview(entryStateView);
			View.AddSubview(tabsView);
		}
	}
}
