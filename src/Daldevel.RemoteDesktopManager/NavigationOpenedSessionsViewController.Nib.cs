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
