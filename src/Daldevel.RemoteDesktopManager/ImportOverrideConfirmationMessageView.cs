/*
 * Native view class registered with the Objective-C runtime under its own name, creatable from an
 * existing native handle or from a nib archive.
 */
using System;
using AppKit;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("ImportOverrideConfirmationMessageView")]
	public class ImportOverrideConfirmationMessageView : BaseView
	{
        public ImportOverrideConfirmationMessageView (IntPtr handle) : base (handle)
		{
		}
		
		[Export ("initWithCoder:")]
		public ImportOverrideConfirmationMessageView(NSCoder coder) : base(coder)
		{
		}
	}
}
