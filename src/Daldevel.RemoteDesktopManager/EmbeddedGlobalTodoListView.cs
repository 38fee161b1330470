using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class EmbeddedGlobalTodoListView : BaseView
	{
		// Called when created from unmanaged code
		public EmbeddedGlobalTodoListView(IntPtr handle) : base(handle)
		{
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public EmbeddedGlobalTodoListView(NSCoder coder) : base(coder)
		{
		}
	}
}
