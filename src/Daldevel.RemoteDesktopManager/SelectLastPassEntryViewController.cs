using System;
using System.Collections.Generic;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectLastPassEntryViewController")]
	public class SelectLastPassEntryViewController : BaseSelectAccountEntryViewController<LastPassManagement.Account>
	{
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

		public SelectLastPassEntryViewController(IEnumerable<LastPassManagement.Account> accounts, string accountName) : base(accounts, accountName, nameof(SelectLastPassEntryViewController))
		{
		}

		public SelectLastPassEntryViewController(CredentialsConnection credentialsConnection) : base(credentialsConnection, nameof(SelectLastPassEntryViewController))
		{
		}

		#endregion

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
