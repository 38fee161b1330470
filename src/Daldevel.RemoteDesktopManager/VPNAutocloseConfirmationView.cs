/*
 * Cocoa-registered view that only supplies the native handle and coder constructors, so a nib can
 * instantiate it as a BaseView.
 */
using System;

using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("VPNAutocloseConfirmationView")]
    public class VPNAutocloseConfirmationView : Client.BaseView
    {
        public VPNAutocloseConfirmationView(IntPtr handle) : base(handle)
		{
		}
		
		[Export("initWithCoder:")]
		public VPNAutocloseConfirmationView (NSCoder coder) : base (coder)
        {
		}

		void ReleaseDesignerOutlets()
		{
		}
    }
}
