/*
 * Declares an AppKit view registered as ProxyServerConnectionSettingsView, with no behavior beyond
 * BaseView, whose type is what the matching settings controller casts to.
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
    [Register("ProxyServerConnectionSettingsView")]
    public class ProxyServerConnectionSettingsView : BaseView
    {
        #region Constructors

        /// <summary>
        /// Called by the runtime when wrapping an existing native instance in a managed object.
        /// </summary>
        public ProxyServerConnectionSettingsView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public ProxyServerConnectionSettingsView(NSCoder coder) : base(coder) { }

        #endregion

        void ReleaseDesignerOutlets()
        {
        }
    }
}
