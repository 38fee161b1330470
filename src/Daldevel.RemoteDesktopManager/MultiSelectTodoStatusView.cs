using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class MultiSelectTodoStatusView : BaseView
	{
		// Called when created from unmanaged code
		public MultiSelectTodoStatusView(IntPtr handle) : base(handle)
		{
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public MultiSelectTodoStatusView(NSCoder coder) : base(coder)
		{
		}
	}
}
