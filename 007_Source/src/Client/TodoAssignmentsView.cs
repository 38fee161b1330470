// The view of TodoAssignments, as its controller loads it (its controls are the controller's outlets).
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
