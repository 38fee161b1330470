/*
 * Native-backed view for the general tab, with the constructors AppKit needs to wrap an existing
 * handle or unarchive from a nib.
 */
using Client;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
    public partial class AppleRemoteDesktopGeneralTabView : BaseView
    {
        public AppleRemoteDesktopGeneralTabView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public AppleRemoteDesktopGeneralTabView(NSCoder coder) : base(coder)
        {
        }
    }
}
