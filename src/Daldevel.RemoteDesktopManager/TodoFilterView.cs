/*
 * A natively registered view whose only code is two constructors that defer to BaseView.
 */
using System;
using Client;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("TodoFilterView")]
	public class TodoFilterView : BaseView
	{
		/// <summary>
		/// Used when the runtime wraps an existing native instance.
		/// </summary>
		public TodoFilterView (nint handle) : base(handle)
		{
		}

		/// <summary>
		/// Used when the view is unarchived from a nib or storyboard.
		/// </summary>
		[Export ("initWithCoder:")]
		public TodoFilterView (Foundation.NSCoder coder) : base (coder)
		{
		}
	}
}
