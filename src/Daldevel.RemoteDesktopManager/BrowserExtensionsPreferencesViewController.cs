using System;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BrowserExtensionsPreferencesViewController")]
	public class BrowserExtensionsPreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public BrowserExtensionsPreferencesViewController(NSCoder coder)
			: base(coder)
		{
		}

		public BrowserExtensionsPreferencesViewController()
			: base("BrowserExtensionsPreferences")
		{
		}

		#endregion

		#region Variables

		readonly Daldevel.UIGrid.UIGrid _grid = new Daldevel.UIGrid.UIGrid();

		#endregion

		#region Override

		public override NSImage Icon => NSImage.ImageNamed(NSImageName.Network);

		public override void LoadView()
		{
			var box = _grid.CreateBox(UIResources.gbBrowserExtensions);

			var httpBrowserLinkerRDMPortRow = box.CreateRow();
			httpBrowserLinkerRDMPortRow.AddCell(new UILabelCell(UIResources.lblRDMBrowserExtensionPort, 200f, true));
			var httpBrowserLinkerRDMPortCell = new UITextFieldCell(80f);
			httpBrowserLinkerRDMPortCell.NativeTextField.Bind(AppkitConstants.NSValueBinding, this, "Model.HttpBrowserLinkerRDMPort", null);
			httpBrowserLinkerRDMPortRow.AddCell(httpBrowserLinkerRDMPortCell);

			var httpBrowserLinkerPVMPortRow = box.CreateRow();
			httpBrowserLinkerPVMPortRow.AddCell(new UILabelCell(UIResources.lblPVMBrowserExtensionPort, 200f, true));
			var httpBrowserLinkerPVMPortCell = new UITextFieldCell(80f);
			httpBrowserLinkerPVMPortCell.NativeTextField.Bind(AppkitConstants.NSValueBinding, this, "Model.HttpBrowserLinkerPVMPort", null);
			httpBrowserLinkerPVMPortRow.AddCell(httpBrowserLinkerPVMPortCell);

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
			Title = UIResources.gbBrowserExtensions;

			base.Initialize();
		}

		#endregion
	}
}
