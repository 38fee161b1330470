/*
 * View class registered with the Objective-C runtime so a nib can instantiate it; it defines only
 * the handle and coder constructors.
 */
using System;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("CyberArkMyAccountSettingsView")]
	public class CyberArkMyAccountSettingsView : BaseView
	{
		public CyberArkMyAccountSettingsView (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public CyberArkMyAccountSettingsView (NSCoder coder) : base (coder)
		{
		}
	}
}
