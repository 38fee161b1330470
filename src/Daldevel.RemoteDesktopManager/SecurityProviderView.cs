/*
 * Native view class registered with the Objective-C runtime, constructible from a native handle or
 * from a nib archive.
 */
using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SecurityProviderView")]
    public class SecurityProviderView : BaseView
    {
        public SecurityProviderView(IntPtr handle) : base(handle)
        {
        }
        
        [Export("initWithCoder:")]
        public SecurityProviderView(NSCoder coder) : base(coder)
        {
        }
    }
}
