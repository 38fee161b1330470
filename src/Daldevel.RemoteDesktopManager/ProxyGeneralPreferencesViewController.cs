using System;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ProxyGeneralPreferencesViewController")]
	public class ProxyGeneralPreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public ProxyGeneralPreferencesViewController(NSCoder coder)
			: base(coder)
		{
		}

		public ProxyGeneralPreferencesViewController()
			: base("ProxyGeneralPreferences")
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
			var box = _grid.CreateBox(UIResources.butProxy);

			var proxySettingTypeRow = box.CreateRow();
			proxySettingTypeRow.AddCell(new UILabelCell(UIResources.lblProxyType, 200f, true));
			var proxySettingTypeCell = new UIPopUpButtonCell(200f);
			proxySettingTypeCell.Bind("content", this, "Model.ProxySettingTypes", null);
			proxySettingTypeCell.Bind("selectedValue", this, "Model.ProxySettingType", null);
			proxySettingTypeRow.AddCell(proxySettingTypeCell);

			var proxyAddressRow = box.CreateRow();
			proxyAddressRow.AddCell(new UILabelCell(UIResources.lblHost, 200f, true));
			var proxyAddressCell = new UITextFieldCell(300f);
			proxyAddressCell.NativeTextField.Bind(AppkitConstants.NSValueBinding, this, "Model.ProxyAddress", AppkitConstants.ContinuouslyUpdatesValueBindingOptions);
			proxyAddressRow.AddCell(proxyAddressCell);

			var proxyPortRow = box.CreateRow();
			proxyPortRow.AddCell(new UILabelCell(UIResources.lblPort, 200f, true));
			var proxyPortCell = new UITextFieldCell(80f);
			proxyPortCell.NativeTextField.Bind(AppkitConstants.NSValueBinding, this, "Model.ProxyPort", null);
			proxyPortRow.AddCell(proxyPortCell);

			var proxyBypassOnLocalCell = new UICheckBoxCell(UIResources.lblBypassProxyOnLocal);
			proxyBypassOnLocalCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.ProxyBypassOnLocal", null);
			box.CreateRow().AddCell(proxyBypassOnLocalCell);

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
			Title = UIResources.butProxy;

			base.Initialize();
		}

		#endregion
	}
}
