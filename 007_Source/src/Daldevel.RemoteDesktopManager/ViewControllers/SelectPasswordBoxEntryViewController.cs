// The dialog that picks an entry of a PasswordBox account.
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectPasswordBoxEntryViewController")]
	public class SelectPasswordBoxEntryViewController : BaseViewController
	{
		private string _accountName;

		#region Constructors

		public SelectPasswordBoxEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectPasswordBoxEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectPasswordBoxEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectPasswordBoxEntryViewController(IEnumerable<PasswordBoxManagement.Account> accounts, string accountName) : base(nameof(SelectPasswordBoxEntryViewController), NSBundle.MainBundle)
		{
			Accounts = accounts;
			AccountName = accountName;
		}

		public SelectPasswordBoxEntryViewController(CredentialsConnection credentialsConnection) : base(nameof(SelectPasswordBoxEntryViewController), NSBundle.MainBundle)
		{
			CredentialsConnection = credentialsConnection;
		}

		#endregion

		public IEnumerable<PasswordBoxManagement.Account> Accounts { get; set; }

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

		public PasswordBoxManagement.Account SelectedAccount { get; set; }

		public string PasswordBoxEntryTitle
		{
			get { return SelectedAccount?.Name; }
		}

		public string PasswordBoxEntryUuid
		{
			get { return SelectedAccount?.Id; }
		}
	}
}
