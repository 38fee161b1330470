using System;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SSHShellSessionTypePreferencesViewController")]
	public class SSHShellSessionTypePreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public SSHShellSessionTypePreferencesViewController(NSCoder coder)
			: base(coder)
		{
		}

		public SSHShellSessionTypePreferencesViewController()
			: base("SSHShellSessionTypePreferences")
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
			var box = _grid.CreateBox(UIResources.butSSHShell);

			var terminalInteractiveAuthRow = box.CreateRow();
			terminalInteractiveAuthRow.AddCell(new UILabelCell(UIResources.lblInteractiveAuthOnTerminal, 200f, true));
			var terminalInteractiveAuthCell = new UIPopUpButtonCell(200f);
			terminalInteractiveAuthCell.Bind("content", this, "Model.DefaultBooleans", null);
			terminalInteractiveAuthCell.Bind("selectedValue", this, "Model.TerminalInteractiveAuth", null);
			terminalInteractiveAuthRow.AddCell(terminalInteractiveAuthCell);

			var terminalLogOverwriteModeRow = box.CreateRow();
			terminalLogOverwriteModeRow.AddCell(new UILabelCell(UIResources.lblLogOverwriteMode, 200f, true));
			var terminalLogOverwriteModeCell = new UIPopUpButtonCell(200f);
			terminalLogOverwriteModeCell.Bind("content", this, "Model.TerminalLogOverwriteModes", null);
			terminalLogOverwriteModeCell.Bind("selectedValue", this, "Model.TerminalLogOverwriteMode", null);
			terminalLogOverwriteModeRow.AddCell(terminalLogOverwriteModeCell);

			var terminalCopyModeRow = box.CreateRow();
			terminalCopyModeRow.AddCell(new UILabelCell(UIResources.lblTerminalCopyMode, 200f, true));
			var terminalCopyModeCell = new UIPopUpButtonCell(200f);
			terminalCopyModeCell.Bind("content", this, "Model.TerminalCopyModes", null);
			terminalCopyModeCell.Bind("selectedValue", this, "Model.TerminalCopyMode", null);
			terminalCopyModeRow.AddCell(terminalCopyModeCell);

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
			Title = UIResources.butSSHShell;

			base.Initialize();
		}

		#endregion
	}
}
