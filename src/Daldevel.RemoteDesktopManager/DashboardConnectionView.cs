/*
 * Declares a view subclass registered with the Objective-C runtime, which can be created from a
 * native handle, an archived coder or a frame rectangle.
 */
using System;
using Client.Controls;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DashboardConnectionView")]
    public class DashboardConnectionView : RDMBaseView
    {
        public DashboardConnectionView(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// Export maps the native initWithCoder: selector to this constructor, which runs when the
        /// view is decoded from an archive such as a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public DashboardConnectionView(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Unlike the handle and coder constructors, this one does not call Initialize.
        /// </summary>
        public DashboardConnectionView(CGRect frameRect)
            : base(frameRect)
        {

        }

        void UnsaveAppkitDisposeSafeAttribute_Dummy_Method()
        {

        }
    }
}
