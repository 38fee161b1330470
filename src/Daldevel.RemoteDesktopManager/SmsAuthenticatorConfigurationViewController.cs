using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SmsAuthenticatorConfigurationViewController")]
	public class SmsAuthenticatorConfigurationViewController : BaseViewController
	{
		private string _accountName;
		private bool _canConfigureLater;
		private bool _isTwilio;
		private string _secret;

		#region Constructors

		public SmsAuthenticatorConfigurationViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SmsAuthenticatorConfigurationViewController(NSCoder coder) : base(coder)
		{
		}

		public SmsAuthenticatorConfigurationViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SmsAuthenticatorConfigurationViewController(string accountName, Guid userId, bool canConfigureLater, bool isTwilio, ISecurityManager manager) : base(nameof(SmsAuthenticatorConfigurationViewController), NSBundle.MainBundle)
		{
			AccountName = accountName;
			UserId = userId;
			CanConfigureLater = canConfigureLater;
			IsTwilio = isTwilio;
			Manager = manager;
		}

		#endregion

		[Export("accountName")]
		public string AccountName
		{
			get { return _accountName; }
			set
			{
				WillChangeValue("accountName");
				_accountName = value;
				DidChangeValue("accountName");
			}
		}

		public Guid UserId { get; set; }

		[Export("canConfigureLater")]
		public bool CanConfigureLater
		{
			get { return _canConfigureLater; }
			set
			{
				WillChangeValue("canConfigureLater");
				_canConfigureLater = value;
				DidChangeValue("canConfigureLater");
			}
		}

		[Export("isTwilio")]
		public bool IsTwilio
		{
			get { return _isTwilio; }
			set
			{
				WillChangeValue("isTwilio");
				_isTwilio = value;
				DidChangeValue("isTwilio");
			}
		}

		public ISecurityManager Manager { get; set; }

		[Export("secret")]
		public string Secret
		{
			get { return _secret; }
			set
			{
				WillChangeValue("secret");
				_secret = value;
				DidChangeValue("secret");
			}
		}
	}
}
