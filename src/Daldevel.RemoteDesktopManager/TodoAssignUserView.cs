using System;
using Foundation;
using AppKit;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("TodoAssignUserView")]
	public class TodoAssignUserView : BaseView
	{
        public TodoAssignUserView (nint handle) : base (handle)
		{
		}

        /// <summary>
        /// Called when the view is loaded from a nib archive.
        /// </summary>
        [Export ("initWithCoder:")]
        public TodoAssignUserView (NSCoder coder) : base(coder)
        {            
        }
    }
}
