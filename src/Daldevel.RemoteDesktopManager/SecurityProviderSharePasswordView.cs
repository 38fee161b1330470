/*
 * Native view registered with the Objective-C runtime under its class name, which can be created
 * from a native handle or unarchived from a nib.
 */
using AppKit;
using Client;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SecurityProviderSharePasswordView")]
    public class SecurityProviderSharePasswordView : BaseView
    {
        public SecurityProviderSharePasswordView(IntPtr handle) : base(handle)
        {
        }
        
        [Export("initWithCoder:")]
        public SecurityProviderSharePasswordView(NSCoder coder) : base(coder)
        {
        }
    }
}
