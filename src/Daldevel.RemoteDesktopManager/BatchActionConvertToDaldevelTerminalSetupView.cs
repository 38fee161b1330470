/*
 * Managed counterpart of a native view, registered under this class name so the Objective-C
 * runtime can create and wrap instances of it.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("BatchActionConvertToDaldevelTerminalSetupView")]
	public class BatchActionConvertToDaldevelTerminalSetupView : BaseView
	{

		/// <summary>
		/// Used by the runtime when wrapping an existing native object through its handle.
		/// </summary>
		public BatchActionConvertToDaldevelTerminalSetupView (IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchActionConvertToDaldevelTerminalSetupView (NSCoder coder) : base(coder)
		{
		}

	}
}
