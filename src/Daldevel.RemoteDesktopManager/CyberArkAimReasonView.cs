/*
 * View class registered with the Objective-C runtime so a nib can create it, with only the handle
 * and coder constructors the runtime calls.
 */
using System;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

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
