using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BasePasswordViewController")]
	public class BasePasswordViewController : BaseViewController
	{
		public BasePasswordViewController(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BasePasswordViewController(NSCoder coder)
			: base(coder)
		{
		}

		public BasePasswordViewController(string nibName)
			: base(nibName)
		{
		}
	}
}
