using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ContactCredentialsViewController")]
	public class ContactCredentialsViewController : BaseViewController
	{
		private bool _isViewMode;

		#region Constructors

		public ContactCredentialsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ContactCredentialsViewController(NSCoder coder) : base(coder)
		{
		}

		public ContactCredentialsViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public ContactCredentialsViewController(CredentialInfo credentialInfo, bool isViewMode) : base(nameof(ContactCredentialsViewController), NSBundle.MainBundle)
		{
			CredentialInfo = credentialInfo;
			IsViewMode = isViewMode;
		}

		#endregion

		public CredentialInfo CredentialInfo { get; set; }

		[Export("isViewMode")]
		public bool IsViewMode
		{
			get { return _isViewMode; }
			set
			{
				WillChangeValue("isViewMode");
				_isViewMode = value;
				DidChangeValue("isViewMode");
			}
		}
	}
}
