using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("MySQLLoginViewController")]
	public class MySQLLoginViewController : BaseViewController
	{
		private string _userName;
		private string _schema;
		private bool _userNameEditable = true;
		private bool _isOfflinePrompt;
		private string _password;

		#region Constructors

		public MySQLLoginViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public MySQLLoginViewController(NSCoder coder) : base(coder)
		{
		}

		public MySQLLoginViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public MySQLLoginViewController() : base(nameof(MySQLLoginViewController), NSBundle.MainBundle)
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

		[Export("schema")]
		public string Schema
		{
			get { return _schema; }
			set
			{
				WillChangeValue("schema");
				_schema = value;
				DidChangeValue("schema");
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
	}
}
