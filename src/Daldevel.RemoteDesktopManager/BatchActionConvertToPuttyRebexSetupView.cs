/*
 * Managed counterpart of a native view, registered under its class name so the runtime can create
 * or unarchive instances.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("BatchActionConvertToPuttyRebexSetupView")]
	public class BatchActionConvertToPuttyRebexSetupView : BaseView
	{

		public BatchActionConvertToPuttyRebexSetupView (IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchActionConvertToPuttyRebexSetupView (NSCoder coder) : base(coder)
		{
		}

	}
}
