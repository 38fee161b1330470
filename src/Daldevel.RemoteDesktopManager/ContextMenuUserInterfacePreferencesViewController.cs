using System;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ContextMenuUserInterfacePreferencesViewController")]
	public class ContextMenuUserInterfacePreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public ContextMenuUserInterfacePreferencesViewController(NSCoder coder)
			: base(coder)
		{
		}

		public ContextMenuUserInterfacePreferencesViewController()
			: base("ContextMenuUserInterfacePreferences")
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
			var box = _grid.CreateBox(UIResources.butContextMenu);

			var contextMenuIncludeFavoriteCell = new UICheckBoxCell(UIResources.lblContextMenuIncludeFavorite);
			contextMenuIncludeFavoriteCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.ContextMenuIncludeFavorite", null);
			box.CreateRow().AddCell(contextMenuIncludeFavoriteCell);

			var contextMenuIncludePlayListCell = new UICheckBoxCell(UIResources.lblContextMenuIncludePlayList);
			contextMenuIncludePlayListCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.ContextMenuIncludePlayList", null);
			box.CreateRow().AddCell(contextMenuIncludePlayListCell);

			var contextMenuIncludePropertiesCell = new UICheckBoxCell(UIResources.lblContextMenuIncludeProperties);
			contextMenuIncludePropertiesCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.ContextMenuIncludeProperties", null);
			box.CreateRow().AddCell(contextMenuIncludePropertiesCell);

			var useOldEditContextMenuCell = new UICheckBoxCell(UIResources.lblUseOldEditContextMenu);
			useOldEditContextMenuCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.UseOldEditContextMenu", null);
			box.CreateRow().AddCell(useOldEditContextMenuCell);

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
			Title = UIResources.butContextMenu;

			base.Initialize();
		}

		#endregion
	}
}
