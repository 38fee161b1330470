/*
 * Registers an empty Objective-C view class for the SMTP settings tab so a nib can instantiate it
 * through either native constructor.
 */
using System;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.EmailDataEntrySettings
{
	[Register("SMTPTabView")]
	public class SMTPTabView : BaseView
	{
		public SMTPTabView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SMTPTabView(NSCoder coder) : base(coder)
		{ }

		private void ReleaseDesignerOutlets()
		{

		}
	}
}
