/*
 * Native view class registered with the Objective-C runtime as
 * AppleKeychainCredentialSettingsView, so a nib or storyboard can create it; it adds nothing to
 * BaseView beyond the required constructors.
 */
using System;
using System.Windows.Forms;
using Client;
using Core;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("AppleKeychainCredentialSettingsView")]
    public class AppleKeychainCredentialSettingsView : BaseView
    {
        public AppleKeychainCredentialSettingsView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Called when the view is unarchived from a nib, mapped to the Objective-C initWithCoder:
        /// initializer.
        /// </summary>
        [Export("initWithCoder:")]
        public AppleKeychainCredentialSettingsView(NSCoder coder) : base(coder)
        {
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
