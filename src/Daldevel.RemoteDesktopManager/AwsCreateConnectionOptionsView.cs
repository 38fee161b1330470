/*
 * Declares a view under a fixed Objective-C name, with the two constructors that native code and
 * nib loading call.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AwsCreateConnectionOptionsView")]
	public class AwsCreateConnectionOptionsView : Client.BaseView
	{
		public AwsCreateConnectionOptionsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AwsCreateConnectionOptionsView(NSCoder coder) : base(coder)
		{
		}
	}
}
