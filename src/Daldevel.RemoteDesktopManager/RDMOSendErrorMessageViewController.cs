using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RDMOSendErrorMessageViewController")]
	public class RDMOSendErrorMessageViewController : BaseViewController
	{
		#region Constructors

		public RDMOSendErrorMessageViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMOSendErrorMessageViewController(NSCoder coder) : base(coder)
		{
		}

		public RDMOSendErrorMessageViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public RDMOSendErrorMessageViewController() : base(nameof(RDMOSendErrorMessageViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		public EmailInfo EmailInfo { get; set; }

		public void LoadInControls(EmailInfo emailInfo)
		{
			EmailInfo = emailInfo ?? new EmailInfo();
		}

		public EmailInfo SaveFromControls()
		{
			return EmailInfo;
		}
	}
}
