/*
 * Makes a BaseView subclass that Objective-C code can create from a native handle or from an
 * archive.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("AlreadyOpenedConfirmationView")]
    public class AlreadyOpenedConfirmationView : BaseView
	{
        public AlreadyOpenedConfirmationView (IntPtr handle) : base (handle)
		{
		}

		/// <summary>
		/// Exported as initWithCoder:, so unarchiving a nib or storyboard calls this constructor.
		/// </summary>
		[Export ("initWithCoder:")]
        public AlreadyOpenedConfirmationView(NSCoder coder) : base(coder)
		{
		}

        void ReleaseDesignerOutlets()
        {
        }
	}
}
