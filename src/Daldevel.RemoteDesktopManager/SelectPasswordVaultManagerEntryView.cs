/*
 * Registers a view class with the Objective-C runtime, and only passes its native handle and coder
 * constructors through to BaseView.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SelectPasswordVaultManagerEntryView")]
    public class SelectPasswordVaultManagerEntryView : BaseView
    {
        public SelectPasswordVaultManagerEntryView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SelectPasswordVaultManagerEntryView(NSCoder coder) : base(coder)
        {
        }
    }
}
