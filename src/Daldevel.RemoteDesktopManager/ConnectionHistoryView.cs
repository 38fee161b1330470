/*
 * Native-backed view for connection history, with constructors for wrapping a handle or
 * unarchiving from a nib.
 */
using AppKit;
using Client;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
    public partial class ConnectionHistoryView : BaseView
    {
        public ConnectionHistoryView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ConnectionHistoryView(NSCoder coder) : base(coder)
        {
        }
    }
}
