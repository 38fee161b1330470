using System;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("TabBarUserInterfacePreferencesViewController")]
	public class TabBarUserInterfacePreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public TabBarUserInterfacePreferencesViewController(NSCoder coder)
			: base(coder)
		{
		}

		public TabBarUserInterfacePreferencesViewController()
			: base("TabBarUserInterfacePreferences")
		{
		}

		#endregion

		#region Variables

		readonly Daldevel.UIGrid.UIGrid _grid = new Daldevel.UIGrid.UIGrid();

		#endregion

		#region Override

		public override NSImage Icon => NSImage.ImageNamed(AppkitConstants.NSImageNameComputer);

		public override void LoadView()
		{
			var box = _grid.CreateBox(UIResources.butTabBar);

			var autoCloseTabOnDisconnectCell = new UICheckBoxCell(UIResources.lblAutoCloseTabOnDisconnect);
			autoCloseTabOnDisconnectCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.AutoCloseTabOnDisconnect", null);
			box.CreateRow().AddCell(autoCloseTabOnDisconnectCell);

			var autoFocusTabOnItemSelectCell = new UICheckBoxCell(UIResources.lblAutoFocusTabOnItemSelect);
			autoFocusTabOnItemSelectCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.AutoFocusTabOnItemSelect", null);
			box.CreateRow().AddCell(autoFocusTabOnItemSelectCell);

			var showTabsOnUndockedWindowsCell = new UICheckBoxCell(UIResources.lblShowTabsOnUndockedWindows);
			showTabsOnUndockedWindowsCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.ShowTabsOnUndockedWindows", null);
			box.CreateRow().AddCell(showTabsOnUndockedWindowsCell);

			var tabNavigationShortcutRemoteOverrideCell = new UICheckBoxCell(UIResources.lblTabNavigationShortcutRemoteOverride);
			tabNavigationShortcutRemoteOverrideCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.TabNavigationShortcutRemoteOverride", null);
			box.CreateRow().AddCell(tabNavigationShortcutRemoteOverrideCell);

			var gridView = _grid.GetView();

			View = new BaseView(new CGRect(0, 0, (nfloat)Math.Max(410, (double)gridView.Frame.Width), gridView.Frame.Height + 20));

			View.AddSubview(gridView);

			View.AddConstraints(new[]
			{
				NSLayoutConstraint.Create(gridView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, 0),
				NSLayoutConstraint.Create(gridView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1, 0),
				NSLayoutConstraint.Create(gridView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1, 0),
				NSLayoutConstraint.Create(gridView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1, 0)
			});
		}

		protected override void Initialize()
		{
			Title = UIResources.butTabBar;

			base.Initialize();
		}

		#endregion
	}
}
