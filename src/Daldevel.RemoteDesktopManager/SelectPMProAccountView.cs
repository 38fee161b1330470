/*
 * Makes this view available to Objective-C by name, with constructors for wrapping a native object
 * and for unarchiving.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectPMProAccountView")]
	public class SelectPMProAccountView : Client.BaseView
	{
		public SelectPMProAccountView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectPMProAccountView(NSCoder coder) : base(coder)
		{
		}

		private void OnAllDispose()
		{
		}
	}
}
