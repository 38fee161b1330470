using AppKit;
using Client;
using Client.Business;
using Client.Business.Drawing;
using CoreGraphics;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SecretServerCredentialSettingsView")]
	public class SecretServerCredentialSettingsView : BaseView
	{
		public SecretServerCredentialSettingsView(nint handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SecretServerCredentialSettingsView(NSCoder coder) : base(coder)
		{
		}
	}
}
