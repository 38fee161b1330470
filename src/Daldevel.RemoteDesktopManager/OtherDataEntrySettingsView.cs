/*
 * Registers a native view class named OtherDataEntrySettingsView, which can be built from a native
 * handle or decoded from an interface file, and declares no outlets of its own.
 */
using System;
using Foundation;
using Client;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
    [Register("OtherDataEntrySettingsView")]
    public class OtherDataEntrySettingsView : BaseView
    {
        public OtherDataEntrySettingsView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")] // ReSharper disable once UnusedMember.Global
        public OtherDataEntrySettingsView(NSCoder coder) : base(coder) { }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
