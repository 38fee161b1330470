/*
 * Native view class registered with the Objective-C runtime as
 * PasswordVaultManagerCredentialSettingsView, so a nib can create it. It adds nothing to BaseView
 * beyond the handle and coder constructors that the runtime needs.
 */
using System;
using System.Windows.Forms;
using Client;
using Core;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("PasswordVaultManagerCredentialSettingsView")]
    public class PasswordVaultManagerCredentialSettingsView : BaseView
    {
        public PasswordVaultManagerCredentialSettingsView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Mapped to initWithCoder:, the initializer used when the view is unarchived from a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public PasswordVaultManagerCredentialSettingsView(NSCoder coder) : base(coder)
        {
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
