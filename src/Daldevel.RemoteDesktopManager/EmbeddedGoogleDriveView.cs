/*
 * Declares a view class registered with the Objective-C runtime under its own name; its two
 * constructors only pass the native handle or the archiving coder on to BaseView.
 */
using System;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager.Services;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("EmbeddedGoogleDriveView")]
    public class EmbeddedGoogleDriveView : BaseView
    {
        #region Constructors

        public EmbeddedGoogleDriveView(IntPtr handle) : base(handle)
        {

        }

        [Export("initWithCoder:")]
        public EmbeddedGoogleDriveView(NSCoder coder) : base(coder)
        {
            
        }
        #endregion
    }
}
