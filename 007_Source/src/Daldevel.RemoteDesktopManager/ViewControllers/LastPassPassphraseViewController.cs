// The dialog that asks for the LastPass master password of an account.
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("LastPassPassphraseViewController")]
	public class LastPassPassphraseViewController : BaseViewController
	{
		private string _accountName;
		private string _password;

		#region Constructors

		public LastPassPassphraseViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public LastPassPassphraseViewController(NSCoder coder) : base(coder)
		{
		}

		public LastPassPassphraseViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public LastPassPassphraseViewController() : base(nameof(LastPassPassphraseViewController), NSBundle.MainBundle)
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
