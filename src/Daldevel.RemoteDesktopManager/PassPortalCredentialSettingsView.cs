/*
 * Declares an AppKit view registered with the Objective-C runtime by name, with the constructors
 * used to wrap a native instance or unarchive one from a nib.
 */
namespace Daldevel.RemoteDesktopManager
{
    using Client;
    using Foundation;
    using System;

    [Register("PassPortalCredentialSettingsView")]
    public partial class PassPortalCredentialSettingsView : BaseView
    {
        public PassPortalCredentialSettingsView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public PassPortalCredentialSettingsView(NSCoder coder) : base(coder)
        {
        }
    }
}
