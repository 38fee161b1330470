/*
 * Declares a BaseView subclass registered with the Objective-C runtime, holding one
 * interface-builder outlet that the designer cleanup releases.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("EmbeddedSafariWebBrowserPageView")]
    public class EmbeddedSafariWebBrowserPageView : BaseView
    {
        public EmbeddedSafariWebBrowserPageView(IntPtr handle) : base(handle)
        {}

        [Export("initWithCoder:")]
        public EmbeddedSafariWebBrowserPageView(NSCoder coder) : base(coder)
        {}

        [Outlet]
        private NSObject freWebBrowserToolBar { get; set; }

        private void ReleaseDesignerOutlets()
        {
            // The null check lets cleanup run when the outlet was never connected or was already
            // released, and nulling it afterwards stops a second Dispose.
            if (freWebBrowserToolBar != null)
            {
                freWebBrowserToolBar.Dispose();
                freWebBrowserToolBar = null;
            }
        }
    }
}
