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
	[Register("CyberArkAimReasonView")]
	public class CyberArkAimReasonView : BaseView
	{
		public CyberArkAimReasonView (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public CyberArkAimReasonView (NSCoder coder) : base (coder)
		{
		}
	}
}
