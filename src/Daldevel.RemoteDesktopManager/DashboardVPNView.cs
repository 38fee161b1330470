/*
 * Adds no behaviour over RDMBaseView; both constructors only forward to the base.
 */
using System;
using Client.Controls;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    public partial class DashboardVPNView : RDMBaseView
    {
        public DashboardVPNView(IntPtr handle) : base(handle)
        {

        }

        /// <summary>
        /// Exported as initWithCoder: so the view can be unarchived from a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public DashboardVPNView(NSCoder coder) : base(coder)
        {

        }
    }
}
