using System.Linq;
using AppKit;
using Daldevel.MMTabBar;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public class TabContainerViewController : NSViewController
	{
		private readonly UndockedContainerWindowController window;

		private MMTabBarView tabBarView;

		/// <summary>
		/// The tab area of an undocked window, or of the main window when <paramref name="window"/> is null.
		/// </summary>
		public TabContainerViewController(UndockedContainerWindowController window)
		{
			this.window = window;
		}

		/// <summary>
		/// The bar of the tabs, made as the options of the tabs say.
		/// </summary>
		public MMTabBarView TabBarView
		{
			get
			{
				if (tabBarView == null)
				{
					tabBarView = new TabBar();
					tabBarView.ButtonMaxWidth = OptionManager.Options.TabMaxWidth;
					tabBarView.HasBoldSelection = OptionManager.Options.BoldSelectedTab;
				}

				return tabBarView;
			}
		}

		/// <summary>
		/// The bar of the MMTabBar framework, a native library of macOS that is not here: it keeps what it is given.
		/// </summary>
		private sealed class TabBar : MMTabBarView
		{
			public TabBar()
				: base(Foundation.NSObjectFlag.Empty)
			{
			}

			public override int ButtonMaxWidth { get; set; }

			public override bool HasBoldSelection { get; set; }
		}
	}
}
