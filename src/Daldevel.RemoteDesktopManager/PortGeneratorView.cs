/*
 * Native view registered with the Objective-C runtime by its class name, built from a native
 * handle or decoded from a nib.
 */
using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("PortGeneratorView")]
    public class PortGeneratorView : BaseView
    {
        public PortGeneratorView(IntPtr handle) : base(handle)
        {
        }
        
        [Export("initWithCoder:")]
        public PortGeneratorView(NSCoder coder) : base(coder)
        {
        }
    }
}
