using System;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AdvancedPreferencesViewController")]
	public class AdvancedPreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public AdvancedPreferencesViewController(NSCoder coder)
			: base(coder)
		{
		}

		public AdvancedPreferencesViewController()
			: base("AdvancedPreferences")
		{
		}

		#endregion

		#region Variables

		readonly Daldevel.UIGrid.UIGrid _grid = new Daldevel.UIGrid.UIGrid();

		#endregion

		#region Override

		public override NSImage Icon => NSImage.ImageNamed("NSAdvanced");

		public override void LoadView()
		{
			var box = _grid.CreateBox(UIResources.gbAdvanced);

			var debugLevelRow = box.CreateRow();
			debugLevelRow.AddCell(new UILabelCell(UIResources.lblDebugLevel, 200f, true));
			var debugLevelCell = new UIPopUpButtonCell(200f);
			debugLevelCell.Bind("content", this, "Model.DebugLevels", null);
			debugLevelCell.Bind("selectedValue", this, "Model.DebugLevel", null);
			debugLevelRow.AddCell(debugLevelCell);

			var disableStackTraceCell = new UICheckBoxCell(UIResources.lblDisableStackTrace);
			disableStackTraceCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.DisableStackTrace", null);
			box.CreateRow().AddCell(disableStackTraceCell);

			var disableAppleScriptCell = new UICheckBoxCell(UIResources.lblDisableAppleScript);
			disableAppleScriptCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.DisableAppleScript", null);
			box.CreateRow().AddCell(disableAppleScriptCell);

			var disableDragAndDropCell = new UICheckBoxCell(UIResources.lblDisableDragAndDrop);
			disableDragAndDropCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.DisableDragAndDrop", null);
			box.CreateRow().AddCell(disableDragAndDropCell);

			var disableCustomImagesCell = new UICheckBoxCell(UIResources.lblDisableCustomImages);
			disableCustomImagesCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.DisableCustomImages", null);
			box.CreateRow().AddCell(disableCustomImagesCell);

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
			Title = UIResources.gbAdvanced;

			base.Initialize();
		}

		#endregion
	}
}
