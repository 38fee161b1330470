using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectCredentialViewController")]
	public class SelectCredentialViewController : BaseViewController
	{
		private string _message;
		private bool _ignoreCurrentSessionAvailable;
		private bool _privateVaultActive;
		private bool _showExternalFileManagers;
		private bool _showDefault;
		private bool _showPrivateVault;

		#region Constructors

		public SelectCredentialViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectCredentialViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectCredentialViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectCredentialViewController(Connection[] connections, string message = null, bool ignoreCurrentSessionAvailable = false, bool privateVaultActive = false, bool showExternalFileManagers = true, bool showDefault = true, bool showPrivateVault = true) : base(nameof(SelectCredentialViewController), NSBundle.MainBundle)
		{
			Connections = connections;
			Message = message;
			IgnoreCurrentSessionAvailable = ignoreCurrentSessionAvailable;
			PrivateVaultActive = privateVaultActive;
			ShowExternalFileManagers = showExternalFileManagers;
			ShowDefault = showDefault;
			ShowPrivateVault = showPrivateVault;
		}

		#endregion

		public Connection[] Connections { get; set; }

		[Export("message")]
		public string Message
		{
			get { return _message; }
			set
			{
				WillChangeValue("message");
				_message = value;
				DidChangeValue("message");
			}
		}

		[Export("ignoreCurrentSessionAvailable")]
		public bool IgnoreCurrentSessionAvailable
		{
			get { return _ignoreCurrentSessionAvailable; }
			set
			{
				WillChangeValue("ignoreCurrentSessionAvailable");
				_ignoreCurrentSessionAvailable = value;
				DidChangeValue("ignoreCurrentSessionAvailable");
			}
		}

		[Export("privateVaultActive")]
		public bool PrivateVaultActive
		{
			get { return _privateVaultActive; }
			set
			{
				WillChangeValue("privateVaultActive");
				_privateVaultActive = value;
				DidChangeValue("privateVaultActive");
			}
		}

		[Export("showExternalFileManagers")]
		public bool ShowExternalFileManagers
		{
			get { return _showExternalFileManagers; }
			set
			{
				WillChangeValue("showExternalFileManagers");
				_showExternalFileManagers = value;
				DidChangeValue("showExternalFileManagers");
			}
		}

		[Export("showDefault")]
		public bool ShowDefault
		{
			get { return _showDefault; }
			set
			{
				WillChangeValue("showDefault");
				_showDefault = value;
				DidChangeValue("showDefault");
			}
		}

		[Export("showPrivateVault")]
		public bool ShowPrivateVault
		{
			get { return _showPrivateVault; }
			set
			{
				WillChangeValue("showPrivateVault");
				_showPrivateVault = value;
				DidChangeValue("showPrivateVault");
			}
		}

		public Connection SelectedConnection { get; set; }
	}
}
