using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RDMOSendDBSchemaMessageViewController")]
	public class RDMOSendDBSchemaMessageViewController : BaseViewController
	{
		private string _body;

		#region Constructors

		public RDMOSendDBSchemaMessageViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMOSendDBSchemaMessageViewController(NSCoder coder) : base(coder)
		{
		}

		public RDMOSendDBSchemaMessageViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public RDMOSendDBSchemaMessageViewController() : base(nameof(RDMOSendDBSchemaMessageViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		public EmailInfo EmailInfo { get; set; }

		[Export("body")]
		public string Body
		{
			get { return _body; }
			set
			{
				WillChangeValue("body");
				_body = value;
				DidChangeValue("body");
			}
		}

		public void LoadInControls(EmailInfo emailInfo, string body = null)
		{
			EmailInfo = emailInfo ?? new EmailInfo();
			Body = body;
		}

		public EmailInfo SaveFromControls()
		{
			return EmailInfo;
		}
	}
}
