/*
 * Exposes a Client.BaseView subclass to Objective-C by name, with only the native constructors.
 */
using AppKit;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
    [Register ("SearchItemDateTimeView")]
	public class SearchItemDateTimeView : Client.BaseView
	{
		/// <summary>
		/// Wraps an existing native view object given its handle.
		/// </summary>
		public SearchItemDateTimeView (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public SearchItemDateTimeView(NSCoder coder) : base(coder)
		{
		}
	}
}
