/*
 * Registers a native view type under its exported name so nibs and the runtime can instantiate it.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SelectScreenConnectSessionView")]
    public class SelectScreenConnectSessionView : BaseView
    {
        /// <summary>
        /// Wraps an existing native object handle.
        /// </summary>
        public SelectScreenConnectSessionView(IntPtr handle) : base(handle) { }
        [Export("initWithCoder:")]
        public SelectScreenConnectSessionView(NSCoder coder) : base(coder) { }

		void ReleaseDesignerOutlets()
		{
		}
	}
}
