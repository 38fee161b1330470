/*
 * View class registered with the Objective-C runtime so a nib can create it, defining only the
 * handle and coder constructors the runtime calls.
 */
using System;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("CyberArkAimMyAccountSettingsView")]
	public class CyberArkAimMyAccountSettingsView : BaseView
	{
		public CyberArkAimMyAccountSettingsView (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public CyberArkAimMyAccountSettingsView (NSCoder coder) : base (coder)
		{
		}
	}
}
