/*
 * Defines a preferences page for title bar settings, made of a view and the controller that loads
 * it from the "TitleBarUserInterfacePreferencesView" nib. The controller's Initialize sets the
 * localized page title before base initialization. Icon supplies the system computer image, and
 * View returns the loaded view as its concrete type.
 */
using System;

using AppKit;
using Client;
using Client.Controls;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    [Register("TitleBarUserInterfacePreferencesView")]
    public class TitleBarUserInterfacePreferencesView : BaseView
    {
        #region Constructors

        public TitleBarUserInterfacePreferencesView(IntPtr handle) : base(handle)
        {
            // Runs the inherited Initialize when the runtime wraps an existing native view by its
            // handle.
            Initialize();
        }

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public TitleBarUserInterfacePreferencesView(NSCoder coder) : base(coder)
        {
        }
        #endregion
    }

    [Register("TitleBarUserInterfacePreferencesViewController")]
    public class TitleBarUserInterfacePreferencesViewController : BasePreferencesViewController
    {
        #region Constructors

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public TitleBarUserInterfacePreferencesViewController(NSCoder coder) : base(coder)
        {
        }

        // Call to load from the XIB/NIB file
        public TitleBarUserInterfacePreferencesViewController() : base("TitleBarUserInterfacePreferencesView")
        {
        }
        #endregion

        #region Methods overrides
        protected override void Initialize()
        {
            // The title is assigned before base.Initialize() runs, so it is already in place
            // during base initialization.
            Title = UIResources.gbTitleBar;
            base.Initialize();
        }

        public override NSImage Icon
        {
            get { return NSImage.ImageNamed(AppkitConstants.NSImageNameComputer); }
        }
        #endregion

        new public TitleBarUserInterfacePreferencesView View
        {
            // This hides the base View with a typed one; the cast throws InvalidCastException if
            // the nib's view is of another class.
            get { return (TitleBarUserInterfacePreferencesView)base.View; }
        }
    }
}
