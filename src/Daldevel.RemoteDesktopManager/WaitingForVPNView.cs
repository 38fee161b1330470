/*
 * Registered Cocoa view whose handle and coder constructors let a nib create it; it holds no logic
 * of its own.
 */
using System;
using Foundation;
using AppKit;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("WaitingForVPNView")]
    public class WaitingForVPNView : BaseView
    {
        public WaitingForVPNView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public WaitingForVPNView(NSCoder coder) : base(coder)
        {
        }
    }
}
