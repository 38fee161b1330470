using System;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Screens;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.UserControls;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Utils;
using Daldevel.RemoteDesktopManager.Business.PreferenceControls;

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
