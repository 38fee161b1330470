using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RDMS2FAViewController")]
	public class RDMS2FAViewController : BaseViewController
	{
		private bool _firstAttempt;
		private bool _showGoOffline;
		private bool _isTwoFactor;
		private bool _goOffline;
		private string _validationCode;

		#region Constructors

		public RDMS2FAViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMS2FAViewController(NSCoder coder) : base(coder)
		{
		}

		public RDMS2FAViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public RDMS2FAViewController(TwoFactorInfo twoFactorInfo, bool firstAttempt) : base(nameof(RDMS2FAViewController), NSBundle.MainBundle)
		{
			TwoFactorInfo = twoFactorInfo;
			FirstAttempt = firstAttempt;
		}

		#endregion

		public TwoFactorInfo TwoFactorInfo { get; set; }

		[Export("firstAttempt")]
		public bool FirstAttempt
		{
			get { return _firstAttempt; }
			set
			{
				WillChangeValue("firstAttempt");
				_firstAttempt = value;
				DidChangeValue("firstAttempt");
			}
		}

		[Export("showGoOffline")]
		public bool ShowGoOffline
		{
			get { return _showGoOffline; }
			set
			{
				WillChangeValue("showGoOffline");
				_showGoOffline = value;
				DidChangeValue("showGoOffline");
			}
		}

		[Export("isTwoFactor")]
		public bool IsTwoFactor
		{
			get { return _isTwoFactor; }
			set
			{
				WillChangeValue("isTwoFactor");
				_isTwoFactor = value;
				DidChangeValue("isTwoFactor");
			}
		}

		[Export("goOffline")]
		public bool GoOffline
		{
			get { return _goOffline; }
			set
			{
				WillChangeValue("goOffline");
				_goOffline = value;
				DidChangeValue("goOffline");
			}
		}

		[Export("validationCode")]
		public string ValidationCode
		{
			get { return _validationCode; }
			set
			{
				WillChangeValue("validationCode");
				_validationCode = value;
				DidChangeValue("validationCode");
			}
		}
	}
}
