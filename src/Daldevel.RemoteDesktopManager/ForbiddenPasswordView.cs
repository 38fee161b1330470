/*
 * Native-registered view class that passes its handle and coder constructors to Client.BaseView
 * and adds no behavior of its own.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("ForbiddenPasswordView")]
	public class ForbiddenPasswordView : Client.BaseView
	{
		public ForbiddenPasswordView (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public ForbiddenPasswordView (NSCoder coder) : base (coder)
		{
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
