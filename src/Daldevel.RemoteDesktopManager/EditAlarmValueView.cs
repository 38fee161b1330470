/*
 * Registers a native view class named EditAlarmValueView, which can be built from a native handle
 * or decoded from an interface file, and declares no outlets of its own.
 */
using System;
using Foundation;
using Client;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
    [Register("EditAlarmValueView")]
    public class EditAlarmValueView : BaseView
    {
        public EditAlarmValueView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")] // ReSharper disable once UnusedMember.Global
        public EditAlarmValueView(NSCoder coder) : base(coder) { }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
