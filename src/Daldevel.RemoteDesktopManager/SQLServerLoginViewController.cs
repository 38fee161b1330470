using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SQLServerLoginViewController")]
	public class SQLServerLoginViewController : BaseViewController
	{
		private bool _isUnlockMode;
		private string _userName;
		private bool _userNameEditable = true;
		private string _database;
		private string _domain;
		private bool _integratedSecurity;
		private bool _isOfflinePrompt;
		private string _password;
		private bool _rememberCredentials;

		#region Constructors

		public SQLServerLoginViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SQLServerLoginViewController(NSCoder coder) : base(coder)
		{
		}

		public SQLServerLoginViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SQLServerLoginViewController() : base(nameof(SQLServerLoginViewController), NSBundle.MainBundle)
		{
		}

		public SQLServerLoginViewController(bool isUnlockMode) : base(nameof(SQLServerLoginViewController), NSBundle.MainBundle)
		{
			IsUnlockMode = isUnlockMode;
		}

		#endregion

		[Export("isUnlockMode")]
		public bool IsUnlockMode
		{
			get { return _isUnlockMode; }
			set
			{
				WillChangeValue("isUnlockMode");
				_isUnlockMode = value;
				DidChangeValue("isUnlockMode");
			}
		}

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

		[Export("userNameEditable")]
		public bool UserNameEditable
		{
			get { return _userNameEditable; }
			set
			{
				WillChangeValue("userNameEditable");
				_userNameEditable = value;
				DidChangeValue("userNameEditable");
			}
		}

		[Export("database")]
		public string Database
		{
			get { return _database; }
			set
			{
				WillChangeValue("database");
				_database = value;
				DidChangeValue("database");
			}
		}

		[Export("domain")]
		public string Domain
		{
			get { return _domain; }
			set
			{
				WillChangeValue("domain");
				_domain = value;
				DidChangeValue("domain");
			}
		}

		[Export("integratedSecurity")]
		public bool IntegratedSecurity
		{
			get { return _integratedSecurity; }
			set
			{
				WillChangeValue("integratedSecurity");
				_integratedSecurity = value;
				DidChangeValue("integratedSecurity");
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

		[Export("rememberCredentials")]
		public bool RememberCredentials
		{
			get { return _rememberCredentials; }
			set
			{
				WillChangeValue("rememberCredentials");
				_rememberCredentials = value;
				DidChangeValue("rememberCredentials");
			}
		}

		/// <summary>The user name shown when the dialog opens.</summary>
		public string UserNameText
		{
			get { return UserName; }
			set { UserName = value; }
		}
	}
}
