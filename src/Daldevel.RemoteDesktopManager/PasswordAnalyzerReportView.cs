/*
 * Exposes an empty BaseView subclass to the Objective-C runtime, so AppKit interface files can
 * create it by name.
 */
#region

using System;
using AppKit;
using Client;
using Foundation;

#endregion

namespace Daldevel.RemoteDesktopManager
{
    [Register("PasswordAnalyzerReportView")]
    public class PasswordAnalyzerReportView : BaseView
    {
        /// <summary>
        /// The runtime uses this handle to wrap an existing native instance.
        /// </summary>
        public PasswordAnalyzerReportView(nint handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public PasswordAnalyzerReportView(NSCoder coder) : base(coder)
        {
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
