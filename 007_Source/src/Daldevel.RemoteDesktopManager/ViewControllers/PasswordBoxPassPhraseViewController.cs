// The dialog that asks for the PasswordBox master password of an account.
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PasswordBoxPassPhraseViewController")]
	public class PasswordBoxPassPhraseViewController : BaseViewController
	{
		private string _accountName;
		private string _password;

		#region Constructors

		public PasswordBoxPassPhraseViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PasswordBoxPassPhraseViewController(NSCoder coder) : base(coder)
		{
		}

		public PasswordBoxPassPhraseViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public PasswordBoxPassPhraseViewController() : base(nameof(PasswordBoxPassPhraseViewController), NSBundle.MainBundle)
		{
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
