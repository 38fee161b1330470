/*
 * Registers a native view class named EmailDataEntrySettingsView, which can be built from a native
 * handle or decoded from an interface file, and declares no outlets of its own.
 */
using System;
using Foundation;
using Client;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
    [Register("EmailDataEntrySettingsView")]
    public class EmailDataEntrySettingsView : BaseView
    {
        public EmailDataEntrySettingsView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")] // ReSharper disable once UnusedMember.Global
        public EmailDataEntrySettingsView(NSCoder coder) : base(coder) { }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
