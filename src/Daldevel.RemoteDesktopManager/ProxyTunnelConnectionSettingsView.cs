/*
 * A Cocoa view exposed to the Objective-C runtime that adds no behaviour to BaseView; its
 * constructors only pass native creation arguments to the base class.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ProxyTunnelConnectionSettingsView")]
    public class ProxyTunnelConnectionSettingsView : BaseView
    {
        #region Constructors

        /// <summary>
        /// Called when the runtime wraps an already existing native instance.
        /// </summary>
        public ProxyTunnelConnectionSettingsView(IntPtr handle) : base(handle)
        {
            
        }

        /// <summary>
        /// Called when the view is unarchived from a nib or storyboard.
        /// </summary>
        [Export("initWithCoder:")]
        public ProxyTunnelConnectionSettingsView(NSCoder coder) : base(coder)
        {
        }
        #endregion

        void ReleaseDesignerOutlets()
        {
        }
    }
}
