/*
 * Native-backed view for the settings tab, with constructors for wrapping a handle and for
 * unarchiving from a nib.
 */
using Client;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
    public partial class AppleRemoteDesktopSettingsTabView : BaseView
    {
        public AppleRemoteDesktopSettingsTabView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public AppleRemoteDesktopSettingsTabView(NSCoder coder) : base(coder)
        {
        }
    }
}
