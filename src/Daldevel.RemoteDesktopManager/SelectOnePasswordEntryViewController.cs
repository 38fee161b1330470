using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectOnePasswordEntryViewController")]
	public class SelectOnePasswordEntryViewController : BaseViewController
	{
		private string _database;

		#region Constructors

		public SelectOnePasswordEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectOnePasswordEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectOnePasswordEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectOnePasswordEntryViewController(CredentialsConnection credentialsConnection) : base(nameof(SelectOnePasswordEntryViewController), NSBundle.MainBundle)
		{
			CredentialsConnection = credentialsConnection;
		}

		public SelectOnePasswordEntryViewController(string database, OnePassword.Keychain keychain) : base(nameof(SelectOnePasswordEntryViewController), NSBundle.MainBundle)
		{
			Database = database;
			Keychain = keychain;
		}

		#endregion

		public CredentialsConnection CredentialsConnection { get; set; }

		[Export("database")]
		public string Database
		{
			get { return _database; }
			set
			{
				WillChangeValue("database");
				_database = value;
				DidChangeValue("database");
			}
		}

		public OnePassword.Keychain Keychain { get; set; }

		public OnePassword.KeychainItem SelectedKeyChainItem { get; set; }
	}
}
