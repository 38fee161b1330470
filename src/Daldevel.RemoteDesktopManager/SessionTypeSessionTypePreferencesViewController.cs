using System;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SessionTypeSessionTypePreferencesViewController")]
	public class SessionTypeSessionTypePreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public SessionTypeSessionTypePreferencesViewController(NSCoder coder)
			: base(coder)
		{
		}

		public SessionTypeSessionTypePreferencesViewController()
			: base("SessionTypeSessionTypePreferences")
		{
		}

		#endregion

		#region Variables

		readonly Daldevel.UIGrid.UIGrid _grid = new Daldevel.UIGrid.UIGrid();

		#endregion

		#region Override

		public override NSImage Icon => NSImage.ImageNamed(AppkitConstants.NSImageNameNetwork);

		public override void LoadView()
		{
			var box = _grid.CreateBox(UIResources.gbSessionType);

			var defaultOpenEmbeddedCell = new UICheckBoxCell(UIResources.lblDefaultOpenEmbedded);
			defaultOpenEmbeddedCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.DefaultOpenEmbedded", null);
			box.CreateRow().AddCell(defaultOpenEmbeddedCell);

			var allowMultipleConnectionPerSessionCell = new UICheckBoxCell(UIResources.lblAllowMultipleConnectionPerSession);
			allowMultipleConnectionPerSessionCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.AllowMultipleConnectionPerSession", null);
			box.CreateRow().AddCell(allowMultipleConnectionPerSessionCell);

			var reconnectOnDoubleClickCell = new UICheckBoxCell(UIResources.lblReconnectOnDoubleClick);
			reconnectOnDoubleClickCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.ReconnectOnDoubleClick", null);
			box.CreateRow().AddCell(reconnectOnDoubleClickCell);

			var multiOpenConnectionWarningRow = box.CreateRow();
			var multiOpenConnectionWarningCell = new UICheckBoxCell(UIResources.lblMultiOpenConnectionWarning);
			multiOpenConnectionWarningCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.MultiOpenConnectionWarning", null);
			multiOpenConnectionWarningRow.AddCell(multiOpenConnectionWarningCell);
			var multiOpenConnectionWarningCountCell = new UITextFieldCell(60f);
			multiOpenConnectionWarningCountCell.NativeTextField.Bind(AppkitConstants.NSValueBinding, this, "Model.MultiOpenConnectionWarningCount", null);
			multiOpenConnectionWarningCountCell.Bind(AppkitConstants.NSEnabledBinding, this, "Model.MultiOpenConnectionWarning", null);
			multiOpenConnectionWarningRow.AddCell(multiOpenConnectionWarningCountCell);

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
			Title = UIResources.gbSessionType;

			base.Initialize();
		}

		#endregion
	}
}
