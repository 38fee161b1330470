using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DuoAuthenticationViewController")]
	public class DuoAuthenticationViewController : BaseViewController
	{
		private string _accountName;
		private bool _isAllowed;
		private string _passcode;

		#region Constructors

		public DuoAuthenticationViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DuoAuthenticationViewController(NSCoder coder) : base(coder)
		{
		}

		public DuoAuthenticationViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public DuoAuthenticationViewController(DuoDevice device, TwoFactorUsageMode usageMode) : base(nameof(DuoAuthenticationViewController), NSBundle.MainBundle)
		{
			Device = device;
			UsageMode = usageMode;
		}

		#endregion

		public DuoDevice Device { get; set; }

		public TwoFactorUsageMode UsageMode { get; set; }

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

		public Func<DuoCapability, string, string, RDMSLoginInfo> GetDuoAuthenticationChoice { get; set; }

		public DuoCapability Capability { get; set; }

		[Export("isAllowed")]
		public bool IsAllowed
		{
			get { return _isAllowed; }
			set
			{
				WillChangeValue("isAllowed");
				_isAllowed = value;
				DidChangeValue("isAllowed");
			}
		}

		public RDMSLoginInfo RDMSLoginInfo { get; set; }

		[Export("passcode")]
		public string Passcode
		{
			get { return _passcode; }
			set
			{
				WillChangeValue("passcode");
				_passcode = value;
				DidChangeValue("passcode");
			}
		}

		public override bool OnBeforeOKClick()
		{
			if (GetDuoAuthenticationChoice != null)
			{
				RDMSLoginInfo = GetDuoAuthenticationChoice(Capability, Device?.DeviceId, Passcode);
				IsAllowed = RDMSLoginInfo != null;
			}
			else
			{
				IsAllowed = Capability != DuoCapability.Passcode || !string.IsNullOrEmpty(Passcode);
			}

			return true;
		}
	}
}
