using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchEditChangeCredentialView")]
	public class BatchEditChangeCredentialView : Client.BaseView
	{
		public BatchEditChangeCredentialView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchEditChangeCredentialView(NSCoder coder) : base(coder)
		{
		}
	}
}
