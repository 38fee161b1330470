using System;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ToolsToolsPreferencesViewController")]
	public class ToolsToolsPreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public ToolsToolsPreferencesViewController(NSCoder coder)
			: base(coder)
		{
		}

		public ToolsToolsPreferencesViewController()
			: base("ToolsToolsPreferences")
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
			var box = _grid.CreateBox(UIResources.gbTools);

			var defaultMailToSubjectRow = box.CreateRow();
			defaultMailToSubjectRow.AddCell(new UILabelCell(UIResources.lblDefaultMailToSubject, 200f, true));
			var defaultMailToSubjectCell = new UITextFieldCell(300f);
			defaultMailToSubjectCell.NativeTextField.Bind(AppkitConstants.NSValueBinding, this, "Model.DefaultMailToSubject", AppkitConstants.ContinuouslyUpdatesValueBindingOptions);
			defaultMailToSubjectRow.AddCell(defaultMailToSubjectCell);

			var defaultMailToBodyRow = box.CreateRow();
			defaultMailToBodyRow.AddCell(new UILabelCell(UIResources.lblDefaultMailToBody, 200f, true));
			var defaultMailToBodyCell = new UITextFieldCell(300f);
			defaultMailToBodyCell.NativeTextField.Bind(AppkitConstants.NSValueBinding, this, "Model.DefaultMailToBody", AppkitConstants.ContinuouslyUpdatesValueBindingOptions);
			defaultMailToBodyRow.AddCell(defaultMailToBodyCell);

			var disableTypingMacroOptimizationCell = new UICheckBoxCell(UIResources.lblDisableTypingMacroOptimization);
			disableTypingMacroOptimizationCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.DisableTypingMacroOptimization", null);
			box.CreateRow().AddCell(disableTypingMacroOptimizationCell);

			var disableExecuteTypingMacroBalloonCell = new UICheckBoxCell(UIResources.lblDisableExecuteTypingMacroBalloon);
			disableExecuteTypingMacroBalloonCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.DisableExecuteTypingMacroBalloon", null);
			box.CreateRow().AddCell(disableExecuteTypingMacroBalloonCell);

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
			Title = UIResources.gbTools;

			base.Initialize();
		}

		#endregion
	}
}
