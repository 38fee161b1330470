/*
 * Declares the native view class that backs the connection log note nib, with just the handle and
 * coder constructors the runtime uses to create it.
 */
using System;

using Foundation;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("ConnectionLogNoteView")]
    public class ConnectionLogNoteView : BaseView
	{
        public ConnectionLogNoteView (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
        public ConnectionLogNoteView(NSCoder coder) : base(coder)
		{
		}       
		        
	}
}
