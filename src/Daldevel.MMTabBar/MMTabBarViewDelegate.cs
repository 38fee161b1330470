// The delegate protocol of the native MMTabBarView (MMTabBarViewDelegate extends NSTabViewDelegate); MMTabBarView.Delegate hands it on as its delegate.
using AppKit;
using Foundation;

namespace Daldevel.MMTabBar {
	[Register ("MMTabBarViewDelegate", false)]
	public class MMTabBarViewDelegate : NSTabViewDelegate {
	}
}
