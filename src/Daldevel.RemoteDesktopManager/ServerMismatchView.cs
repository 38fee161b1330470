/*
 * View registered with the Objective-C runtime as ServerMismatchView, adding only handle and
 * NSCoder constructors over Client.BaseView.
 */
using System;

using Foundation;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("ServerMismatchView")]
	public class ServerMismatchView : Client.BaseView {

        public ServerMismatchView(IntPtr handle) : base(handle){
        }

        [Export("initWithCoder:")]
        public ServerMismatchView(NSCoder coder) : base(coder) {
        }
	}
}
