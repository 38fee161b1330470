/*
 * Exposes a view type to the Objective-C runtime, creatable from an existing native handle or by
 * unarchiving from an interface file.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ProxyTunnelVPNSettingsView")]
    public class ProxyTunnelVPNSettingsView : BaseView
    {

        public ProxyTunnelVPNSettingsView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Runs when the view is decoded from an archive.
        /// </summary>
        [Export("initWithCoder:")]
        public ProxyTunnelVPNSettingsView(NSCoder coder) : base(coder)
        {

        }

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
