/*
 * Registers a BaseView subclass with the Objective-C runtime, with constructors for an existing
 * native handle and for decoding from a coder.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SelectDashlaneEntryView")]
    public class SelectDashlaneEntryView : BaseView
    {
        #region Constructors

        public SelectDashlaneEntryView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SelectDashlaneEntryView(Foundation.NSCoder coder) : base(coder)
        {
        }

        #endregion
    }
}
