using System;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RemoteToolsToolsPreferencesViewController")]
	public class RemoteToolsToolsPreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public RemoteToolsToolsPreferencesViewController(NSCoder coder)
			: base(coder)
		{
		}

		public RemoteToolsToolsPreferencesViewController()
			: base("RemoteToolsToolsPreferences")
		{
		}

		#endregion

		#region Variables

		readonly Daldevel.UIGrid.UIGrid _grid = new Daldevel.UIGrid.UIGrid();

		#endregion

		#region Override

		public override NSImage Icon => NSImage.ImageNamed(AppkitConstants.NSImageNamePreferencesGeneral);

		public override void LoadView()
		{
			var box = _grid.CreateBox(UIResources.gbRemoteTools);

			var pingBeforeLoadFromInventoryCell = new UICheckBoxCell(UIResources.lblPingBeforeLoadFromInventory);
			pingBeforeLoadFromInventoryCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.PingBeforeLoadFromInventory", null);
			box.CreateRow().AddCell(pingBeforeLoadFromInventoryCell);

			var preResolveHostnameCell = new UICheckBoxCell(UIResources.lblPreResolveHostname);
			preResolveHostnameCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.PreResolveHostname", null);
			box.CreateRow().AddCell(preResolveHostnameCell);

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
			Title = UIResources.gbRemoteTools;

			base.Initialize();
		}

		#endregion
	}
}
