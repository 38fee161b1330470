// The dialog that picks an entry of a LastPass account.
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectLastPassEntryViewController")]
	public class SelectLastPassEntryViewController : BaseViewController
	{
		private string _accountName;

		#region Constructors

		public SelectLastPassEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectLastPassEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectLastPassEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectLastPassEntryViewController(IEnumerable<LastPassManagement.Account> accounts, string accountName) : base(nameof(SelectLastPassEntryViewController), NSBundle.MainBundle)
		{
			Accounts = accounts;
			AccountName = accountName;
		}

		public SelectLastPassEntryViewController(CredentialsConnection credentialsConnection) : base(nameof(SelectLastPassEntryViewController), NSBundle.MainBundle)
		{
			CredentialsConnection = credentialsConnection;
		}

		#endregion

		public IEnumerable<LastPassManagement.Account> Accounts { get; set; }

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

		public LastPassManagement.Account SelectedAccount { get; set; }

		public string LastPassEntryTitle
		{
			get { return SelectedAccount?.Name; }
		}

		public string LastPassEntryUuid
		{
			get { return SelectedAccount?.Id; }
		}
	}
}
