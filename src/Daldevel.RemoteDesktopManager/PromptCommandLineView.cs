/*
 * Managed counterpart of a native view, registered under its class name for native creation or
 * unarchiving.
 */
using System;
using Foundation;
using Client;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("PromptCommandLineView")]
	public class PromptCommandLineView : BaseView
	{

		public PromptCommandLineView (IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PromptCommandLineView (NSCoder coder) : base(coder)
		{
		}

	}
}
