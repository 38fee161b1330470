using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public abstract class BaseAccountPassphraseViewController : BaseViewController
	{
		private string _accountName;
		private string _password;

		#region Constructors

		protected BaseAccountPassphraseViewController(IntPtr handle) : base(handle)
		{
		}

		protected BaseAccountPassphraseViewController(NSCoder coder) : base(coder)
		{
		}

		protected BaseAccountPassphraseViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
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
