/*
 * Registers a native view class named EditOtherValueView, which can be built from a native handle
 * or decoded from an interface file, and declares no outlets of its own.
 */
using System;
using Foundation;
using Client;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
    [Register("EditOtherValueView")]
    public class EditOtherValueView : BaseView
    {
        public EditOtherValueView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")] // ReSharper disable once UnusedMember.Global
        public EditOtherValueView(NSCoder coder) : base(coder) { }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
