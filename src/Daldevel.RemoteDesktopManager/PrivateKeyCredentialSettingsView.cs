/*
 * Native view registered as PrivateKeyCredentialSettingsView, so a nib can create it. It only
 * supplies the handle and initWithCoder: constructors, passing both through to BaseView.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("PrivateKeyCredentialSettingsView")]
    public class PrivateKeyCredentialSettingsView : BaseView
    {
        public PrivateKeyCredentialSettingsView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public PrivateKeyCredentialSettingsView(NSCoder coder) : base(coder)
        {
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
