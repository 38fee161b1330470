using System;
using System.Collections.Generic;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public abstract class BaseSelectAccountEntryViewController<TAccount> : BaseViewController
		where TAccount : class
	{
		private string _accountName;

		#region Constructors

		protected BaseSelectAccountEntryViewController(IntPtr handle) : base(handle)
		{
		}

		protected BaseSelectAccountEntryViewController(NSCoder coder) : base(coder)
		{
		}

		protected BaseSelectAccountEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		protected BaseSelectAccountEntryViewController(IEnumerable<TAccount> accounts, string accountName, string nibName) : base(nibName, NSBundle.MainBundle)
		{
			Accounts = accounts;
			AccountName = accountName;
		}

		protected BaseSelectAccountEntryViewController(CredentialsConnection credentialsConnection, string nibName) : base(nibName, NSBundle.MainBundle)
		{
			CredentialsConnection = credentialsConnection;
		}

		#endregion

		public IEnumerable<TAccount> Accounts { get; set; }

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

		public CredentialsConnection CredentialsConnection { get; set; }

		public TAccount SelectedAccount { get; set; }
	}
}
