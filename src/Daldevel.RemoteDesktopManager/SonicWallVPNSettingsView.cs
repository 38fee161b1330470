/*
 * Registers an empty BaseView subclass under its native name, so an interface file can instantiate
 * it.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SonicWallVPNSettingsView")]
    public class SonicWallVPNSettingsView : BaseView
    {
        public SonicWallVPNSettingsView(nint handle) : base(handle)
        {
        }

        /// <summary>
        /// Runs when AppKit unarchives the view from a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public SonicWallVPNSettingsView(NSCoder coder) : base(coder)
        {
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
