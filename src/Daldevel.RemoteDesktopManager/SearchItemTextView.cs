/*
 * Registers a Client.BaseView subclass by Objective-C name; it defines nothing but native
 * constructors.
 */
using AppKit;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("SearchItemTextView")]
    public class SearchItemTextView : Client.BaseView
	{
		public SearchItemTextView (IntPtr handle) : base (handle)
		{
		}

		/// <summary>
		/// Lets interface files create this view when they are loaded.
		/// </summary>
		[Export("initWithCoder:")]
		public SearchItemTextView(NSCoder coder) : base(coder)
		{
		}
	}
}
