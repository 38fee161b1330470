using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class BatchActionSelectionView : BaseView
	{
		// Called when created from unmanaged code
		public BatchActionSelectionView(IntPtr handle) : base(handle)
		{
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public BatchActionSelectionView(NSCoder coder) : base(coder)
		{
		}
	}
}
