/*
 * A Client.BaseView subclass that the Objective-C runtime can create from a native handle or an
 * archived interface file.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("AdvancedSearchView")]
	public class AdvancedSearchView : Client.BaseView
    {
		/// <summary>
		/// The runtime calls this to wrap an existing native instance of the view.
		/// </summary>
		public AdvancedSearchView (nint handle) : base (handle)
        {
		}

        /// <summary>
        /// Exported so that loading a nib or storyboard can create this view.
        /// </summary>
        [Export ("initWithCoder:")]
        public AdvancedSearchView(Foundation.NSCoder coder) : base(coder)
        {
        }

        private void ReleaseDesignerOutlets()
        {
        }
	}
}
