/*
 * Registers a view for Objective-C; the handle constructor serves runtime wrapping, the coder one
 * nib decoding.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AwsQuickConnectView")]
	public class AwsQuickConnectView : Client.BaseView
	{
		public AwsQuickConnectView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AwsQuickConnectView(NSCoder coder) : base(coder)
		{
		}

		private void OnAllDispose()
		{
		}
	}
}
