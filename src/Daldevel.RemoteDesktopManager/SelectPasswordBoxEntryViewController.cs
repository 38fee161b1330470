using System;
using System.Collections.Generic;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectPasswordBoxEntryViewController")]
	public class SelectPasswordBoxEntryViewController : BaseSelectAccountEntryViewController<PasswordBoxManagement.Account>
	{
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

		public SelectPasswordBoxEntryViewController(IEnumerable<PasswordBoxManagement.Account> accounts, string accountName) : base(accounts, accountName, nameof(SelectPasswordBoxEntryViewController))
		{
		}

		public SelectPasswordBoxEntryViewController(CredentialsConnection credentialsConnection) : base(credentialsConnection, nameof(SelectPasswordBoxEntryViewController))
		{
		}

		#endregion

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
