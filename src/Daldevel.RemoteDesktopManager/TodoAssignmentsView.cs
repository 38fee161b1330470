using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("TodoAssignmentsView")]
	public class TodoAssignmentsView : Client.BaseView
	{
		public TodoAssignmentsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public TodoAssignmentsView(NSCoder coder) : base(coder)
		{
		}
	}
}
