using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RDMSLoginViewController")]
	public class RDMSLoginViewController : BaseViewController
	{
		private string _userName;
		private string _password;
		private bool _canChangeUser = true;
		private bool _isOfflinePrompt;
		private bool _showGoOffline;
		private bool _unlockMode;

		#region Constructors

		public RDMSLoginViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMSLoginViewController(NSCoder coder) : base(coder)
		{
		}

		public RDMSLoginViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public RDMSLoginViewController() : base(nameof(RDMSLoginViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("userName")]
		public string UserName
		{
			get { return _userName; }
			set
			{
				WillChangeValue("userName");
				_userName = value;
				DidChangeValue("userName");
			}
		}

		[Export("password")]
		public string Password
		{
			get { return _password; }
			set
			{
				WillChangeValue("password");
				_password = value;
				DidChangeValue("password");
			}
		}

		[Export("canChangeUser")]
		public bool CanChangeUser
		{
			get { return _canChangeUser; }
			set
			{
				WillChangeValue("canChangeUser");
				_canChangeUser = value;
				DidChangeValue("canChangeUser");
			}
		}

		[Export("isOfflinePrompt")]
		public bool IsOfflinePrompt
		{
			get { return _isOfflinePrompt; }
			set
			{
				WillChangeValue("isOfflinePrompt");
				_isOfflinePrompt = value;
				DidChangeValue("isOfflinePrompt");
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

		[Export("unlockMode")]
		public bool UnlockMode
		{
			get { return _unlockMode; }
			set
			{
				WillChangeValue("unlockMode");
				_unlockMode = value;
				DidChangeValue("unlockMode");
			}
		}

		public override bool OnBeforeOtherClick()
		{
			return ShowGoOffline;
		}
	}
}
