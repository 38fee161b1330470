// How the native MMTabBarView shows a tab torn off the bar (MMTabBarTearOffStyle of MMTabBarView.h).
namespace Daldevel.MMTabBar {
	public enum MMTabBarTearOffStyle {
		AlphaWindow,
		Miniwindow
	}
}
