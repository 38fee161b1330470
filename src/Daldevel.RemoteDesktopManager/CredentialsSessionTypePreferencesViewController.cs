using System;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("CredentialsSessionTypePreferencesViewController")]
	public class CredentialsSessionTypePreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public CredentialsSessionTypePreferencesViewController(NSCoder coder)
			: base(coder)
		{
		}

		public CredentialsSessionTypePreferencesViewController()
			: base("CredentialsSessionTypePreferences")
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
			var box = _grid.CreateBox(UIResources.butCredentials);

			var credentialCopyOptionRow = box.CreateRow();
			credentialCopyOptionRow.AddCell(new UILabelCell(UIResources.lblCredentialCopyOption, 200f, true));
			var credentialCopyOptionCell = new UIPopUpButtonCell(200f);
			credentialCopyOptionCell.Bind("content", this, "Model.CredentialCopyOptions", null);
			credentialCopyOptionCell.Bind("selectedValue", this, "Model.CredentialCopyOption", null);
			credentialCopyOptionRow.AddCell(credentialCopyOptionCell);

			var loadCredentialsInSessionsCell = new UICheckBoxCell(UIResources.lblLoadCredentialsInSessions);
			loadCredentialsInSessionsCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.LoadCredentialsInSessions", null);
			box.CreateRow().AddCell(loadCredentialsInSessionsCell);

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
			Title = UIResources.butCredentials;

			base.Initialize();
		}

		#endregion
	}
}
