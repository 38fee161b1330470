/*
 * Registers a BaseView subclass with the Objective-C runtime, with constructors for wrapping an
 * existing native handle and for unarchiving the view from a coder.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DashlaneCredentialSettingsView")]
    public class DashlaneCredentialSettingsView : Client.BaseView
    {
        #region Constructors

        public DashlaneCredentialSettingsView(IntPtr handle) : base (handle)
        {
        }

        [Export("initWithCoder:")]
        public DashlaneCredentialSettingsView(Foundation.NSCoder coder) : base (coder)
        {
        }

        #endregion
    }
}
