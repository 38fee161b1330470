/*
 * Exposes a BaseView subclass to the Objective-C runtime, adding only the two native construction
 * paths.
 */
using System;
using Client;
using Foundation;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
    [Register("EmbeddedReportViewerView")]
    public class EmbeddedReportViewerView : BaseView
    {
        public EmbeddedReportViewerView(IntPtr handle) : base(handle)
        {}

        /// <summary>
        /// Runs when the view is unarchived from an interface file.
        /// </summary>
        [Export("initWithCoder:")]
        public EmbeddedReportViewerView(NSCoder coder) : base(coder)
        {}

        private void ReleaseDesignerOutlets()
        {}
    }
}
