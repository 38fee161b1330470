/*
 * Turns the filter view controller's search field into a toolbar item that AppKit can size and
 * validate. The constructor wraps the controller's view in a container of the same size, then pins
 * the view to the container's corner so it resizes with it. The item points its target at itself
 * and uses a selector built from the main menu manager's empty command as its action. Its enabled
 * state is stored on the controller, and validation sets it from the lock service.
 */
using System;
using Client;
using AppKit;
using Foundation;
using ObjCRuntime;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Forms;
using static Daldevel.RemoteDesktopManager.Kernel;
using UI = Daldevel.RemoteDesktopManager.App;
using CoreGraphics;

namespace Daldevel.RemoteDesktopManager
{
    public class ConnectionFilterToolbarItem : NSToolbarItem
	{
		private ConnectionFilterViewController m_filterController;
        /// <summary>
        /// The handler's method name is the only part of this command that is used here, to build
        /// the item's action selector.
        /// </summary>
        private readonly static Command m_emptyCommand = new Command() { Target = UI.MainMenuManager, Handler = UI.MainMenuManager.emptySelector };
        /// <summary>
        /// The trailing colon gives the one-argument Objective-C form of the name, so a handler
        /// method named Foo would give "Foo:".
        /// </summary>
        private readonly static Selector m_invalidSelector = new Selector(m_emptyCommand.Handler.Method.Name + ":");


        public ConnectionFilterToolbarItem(string itemIdentifier, ConnectionFilterViewController controller) : base(itemIdentifier)
        {
			m_filterController = controller;
			// The container takes a copy of the controller view's frame, so it starts out with the
			// same size and position.
			var frame = new CGRect(controller.View.Frame.X, controller.View.Frame.Y, controller.View.Frame.Width, controller.View.Frame.Height);
			var containerView = new NSView(frame);
			containerView.AddSubview(controller.View);
			// Moves the origin back to (0,0) so the filter fills the container from its corner and
			// is not shifted by its old position.
			controller.View.SetFrameOrigin(new CGPoint(0, 0));
			controller.View.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

			View = containerView;		
			// The toolbar may vary the width between 140 and 240 points, while the height stays
			// fixed at 22.
			MinSize = new CGSize(140, 22);
			MaxSize = new CGSize(240, 22);
        }

		public override NSObject Target => this;

		public override Selector Action => m_invalidSelector;

        /// <summary>
        /// The item keeps no enabled flag of its own. The value goes to and comes from the
        /// controller, which passes it on to its search field.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return m_filterController.Enabled;
            }
            set
            {
                m_filterController.Enabled = value;
            }
        }

		public void Focus()
        {
			if ( m_filterController != null)
            {
				m_filterController.Focus();
            }
        }

		/// <summary>
		/// While the lock service is locked, the item is disabled and reports false; otherwise it
		/// is enabled and reports true. Any other kind of item gets false and is left unchanged.
		/// </summary>
		[Foundation.Export("validateToolbarItem:")]
		public bool ValidateToolbarItem(NSToolbarItem item)
		{
			if (item is ConnectionFilterToolbarItem)
            {
                if (Kernel.LockService.IsLocked)
                {
                    item.Enabled = false;
                    return false;
				}
                else
                {
					item.Enabled = true;
					return true;
                }
            }

			return false;
		}
    }
}
