/*
 * Registers a native view type that nib loading and native handle wrapping can construct.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ScreenConnectLoginView")]
    public class ScreenConnectLoginView : BaseView
    {
        public ScreenConnectLoginView(IntPtr handle) : base(handle) { }
        /// <summary>
        /// Runs when the view is unarchived from a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public ScreenConnectLoginView(NSCoder coder) : base(coder) { }

		void ReleaseDesignerOutlets()
		{
		}
	}
}
