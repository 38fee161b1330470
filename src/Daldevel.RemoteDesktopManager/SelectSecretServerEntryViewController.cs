using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectSecretServerEntryViewController")]
	public class SelectSecretServerEntryViewController : BaseViewController
	{
		#region Constructors

		public SelectSecretServerEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectSecretServerEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectSecretServerEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectSecretServerEntryViewController(CredentialsConnection credential, SecretServerReader reader) : base(nameof(SelectSecretServerEntryViewController), NSBundle.MainBundle)
		{
			Credential = credential;
			Reader = reader;
		}

		#endregion

		public CredentialsConnection Credential { get; set; }

		public SecretServerReader Reader { get; set; }

		public SecretServerEntry SelectedSecretServerEntry { get; set; }
	}
}
