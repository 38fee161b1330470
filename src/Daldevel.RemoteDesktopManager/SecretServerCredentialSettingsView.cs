/*
 * Registers an AppKit view under the name SecretServerCredentialSettingsView, with the handle and
 * NSCoder constructors that nib loading uses.
 */
using AppKit;
using Client;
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
