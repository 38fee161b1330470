/*
 * Adds no behaviour over RDMBaseView; both constructors only forward to the base.
 */
using System;
using Client.Controls;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    public partial class DashboardRootView : RDMBaseView
    {
        public DashboardRootView(IntPtr handle) : base(handle)
        {

        }

        /// <summary>
        /// Exported so AppKit can build the view when unarchiving it from a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public DashboardRootView(NSCoder coder) : base(coder)
        {

        }
    }
}
