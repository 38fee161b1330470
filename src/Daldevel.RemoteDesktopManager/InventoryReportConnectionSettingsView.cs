/*
 * Registers the native view class InventoryReportConnectionSettingsView so interface files can
 * create it and the inventory report settings controller can cast its View to it; it adds nothing
 * to BaseView.
 */
using System;

using CoreGraphics;
using Foundation;
using AppKit;

using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
    [Register("InventoryReportConnectionSettingsView")]
    public class InventoryReportConnectionSettingsView : BaseView
    {
        #region Constructors

        public InventoryReportConnectionSettingsView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public InventoryReportConnectionSettingsView(NSCoder coder) : base(coder) { }

        #endregion

        void ReleaseDesignerOutlets()
        {
        }
    }
}
