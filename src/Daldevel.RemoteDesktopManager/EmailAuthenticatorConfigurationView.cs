/*
 * Registers a BaseView subclass with the Objective-C runtime and supplies the constructors native
 * code uses to wrap it or unarchive it.
 */
using System;
using Client;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmailAuthenticatorConfigurationView")]
	public class EmailAuthenticatorConfigurationView : BaseView
	{
		public EmailAuthenticatorConfigurationView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public EmailAuthenticatorConfigurationView(NSCoder coder) : base(coder)
		{
		}

		void ReleaseDesignerOutlets()
		{
		}

	}

}
