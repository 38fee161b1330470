/*
 * Registers LastOpenedPlayListView for the Objective-C runtime, adding only the two standard
 * constructors.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("LastOpenedPlayListView")]
    public class LastOpenedPlayListView : Client.BaseView
    {
        public LastOpenedPlayListView (IntPtr handle) : base (handle) {}

        [Export("initWithCoder:")]
        public LastOpenedPlayListView (Foundation.NSCoder coder) : base (coder) {}
    }
}
