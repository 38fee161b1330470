/*
 * Registers the native view class InventoryReportOptionsView so interface files can create it and
 * the options controller can cast its View to it; it adds nothing to BaseView.
 */
using System;

using CoreGraphics;
using Foundation;
using AppKit;

using Client;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
    [Register("InventoryReportOptionsView")]
    public class InventoryReportOptionsView : BaseView
    {
        #region Constructors

        public InventoryReportOptionsView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public InventoryReportOptionsView(NSCoder coder) : base(coder) { }

        #endregion

        void ReleaseDesignerOutlets()
        {
        }
    }
}
