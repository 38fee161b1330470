using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SSHPortForwardingConfigurationView")]
	public class SSHPortForwardingConfigurationView : Client.BaseView
	{
		public SSHPortForwardingConfigurationView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SSHPortForwardingConfigurationView(NSCoder coder) : base(coder)
		{
		}
	}
}
