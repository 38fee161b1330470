/*
 * Registers a password-policy view with the Objective-C runtime so a nib can create it; both
 * constructors hand straight to BaseView.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DataSourceSettingsPasswordPolicyTabView")]
    public class DataSourceSettingsPasswordPolicyTabView : BaseView
    {
        public DataSourceSettingsPasswordPolicyTabView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DataSourceSettingsPasswordPolicyTabView(NSCoder coder) : base(coder)
        {
        }
    }
}
