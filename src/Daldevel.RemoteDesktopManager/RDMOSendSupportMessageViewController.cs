using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RDMOSendSupportMessageViewController")]
	public class RDMOSendSupportMessageViewController : BaseViewController
	{
		private bool _includeInfo;
		private bool _sendDataSourceInfo;
		private bool _sendDiagnostic;

		#region Constructors

		public RDMOSendSupportMessageViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMOSendSupportMessageViewController(NSCoder coder) : base(coder)
		{
		}

		public RDMOSendSupportMessageViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public RDMOSendSupportMessageViewController() : base(nameof(RDMOSendSupportMessageViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		public EmailInfo EmailInfo { get; set; }

		[Export("includeInfo")]
		public bool IncludeInfo
		{
			get { return _includeInfo; }
			set
			{
				WillChangeValue("includeInfo");
				_includeInfo = value;
				DidChangeValue("includeInfo");
			}
		}

		[Export("sendDataSourceInfo")]
		public bool SendDataSourceInfo
		{
			get { return _sendDataSourceInfo; }
			set
			{
				WillChangeValue("sendDataSourceInfo");
				_sendDataSourceInfo = value;
				DidChangeValue("sendDataSourceInfo");
			}
		}

		[Export("sendDiagnostic")]
		public bool SendDiagnostic
		{
			get { return _sendDiagnostic; }
			set
			{
				WillChangeValue("sendDiagnostic");
				_sendDiagnostic = value;
				DidChangeValue("sendDiagnostic");
			}
		}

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
