/*
 * Builds the preferences page for application-close behaviour: three check boxes inside one titled
 * box of a grid. Each check box is tied through Cocoa bindings to a key path under this
 * controller's Model, so no event handlers are needed. LoadView fills the grid, creates a
 * fixed-size root view and pins the grid's scroll view to it. Initialize sets the page title
 * before the base initialization runs.
 */
using Foundation;
using CoreGraphics;
using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using Client;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
    public class ApplicationCloseGeneralPreferencesViewController : BasePreferencesViewController
    {
		#region Constructors
		
		/// <summary>
		/// Lets the Objective-C runtime create this controller from archived interface data via
		/// initWithCoder:.
		/// </summary>
		[Export("initWithCoder:")]
        public ApplicationCloseGeneralPreferencesViewController (NSCoder coder) : base (coder)
        {
        }

        public ApplicationCloseGeneralPreferencesViewController() : base("ApplicationCloseGeneralPreferences")
        {
        }
		#endregion

		#region Variables

		/// <summary>
		/// Holds the box and rows, which LoadView fills before taking the grid's view.
		/// </summary>
		Daldevel.UIGrid.UIGrid _grid = new Daldevel.UIGrid.UIGrid();

		#endregion

		#region Properties

		public override NSImage Icon
		{
			get
			{
				return NSImage.ImageNamed(AppkitConstants.NSImageNamePreferencesGeneral);
			}
		}
		
		#endregion

		#region Override methods
		
		public override void LoadView()
		{
			var box = _grid.CreateBox(UIResources.gbApplicationClose);
			var confirmExitRow = box.CreateRow();
			var checkOpenedConRow = box.CreateRow();
			var verifyCheckedOut = box.CreateRow();

			UICheckBoxCell cbConfirmExit = new UICheckBoxCell(UIResources.lblConfirmExit);
			// The key path is resolved by key-value coding on this controller, so toggling the box
			// writes the model value and model changes update the box.
			cbConfirmExit.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.ApplicationClose.ConfirmExit", null);
			confirmExitRow.AddCell(cbConfirmExit);
			
			UICheckBoxCell checkOpenConCell = new UICheckBoxCell(UIResources.lblCheckOpenedConnectionOnClose);
			checkOpenConCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.ApplicationClose.CheckOpenedConnection", null);
			checkOpenedConRow.AddCell(checkOpenConCell);

			UICheckBoxCell verifyCell = new UICheckBoxCell(UIResources.lblVerifyCheckedOutSessionsOnClose);
			verifyCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.ApplicationClose.VerifyCheckedOut", null);
			verifyCheckedOut.AddCell(verifyCell);
			
			// Starting frame only; the constraints below pin the scroll view to all four edges
			// with zero offset so the grid fills the view.
			View = new BaseView(new CGRect(0, 0, 410, 200));

			var scrollView = _grid.GetView();

			View.AddSubview(scrollView);

			View.AddConstraints(new[]
			{
				NSLayoutConstraint.Create(scrollView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, 0),
				NSLayoutConstraint.Create(scrollView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1, 0),
				NSLayoutConstraint.Create(scrollView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1, 0),
				NSLayoutConstraint.Create(scrollView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1, 0)
			});
		}
		
		protected override void Initialize()
		{
			// Assigned before base.Initialize, so base logic reading Title during initialization
			// sees this value.
			Title = UIResources.butApplicationClose;

			base.Initialize();
        }

		#endregion
	}
}
