using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectAuthAnvilPasswordServerEntryViewController")]
	public class SelectAuthAnvilPasswordServerEntryViewController : BaseViewController
	{
		private bool _isConnected;
		private string _passwordGuid;
		private string _passwordName;

		#region Constructors

		public SelectAuthAnvilPasswordServerEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectAuthAnvilPasswordServerEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectAuthAnvilPasswordServerEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectAuthAnvilPasswordServerEntryViewController(CredentialsConnection credentialsConnection) : base(nameof(SelectAuthAnvilPasswordServerEntryViewController), NSBundle.MainBundle)
		{
			CredentialsConnection = credentialsConnection;
		}

		#endregion

		public CredentialsConnection CredentialsConnection { get; set; }

		[Export("isConnected")]
		public bool IsConnected
		{
			get { return _isConnected; }
			set
			{
				WillChangeValue("isConnected");
				_isConnected = value;
				DidChangeValue("isConnected");
			}
		}

		[Export("passwordGuid")]
		public string PasswordGuid
		{
			get { return _passwordGuid; }
			set
			{
				WillChangeValue("passwordGuid");
				_passwordGuid = value;
				DidChangeValue("passwordGuid");
			}
		}

		[Export("passwordName")]
		public string PasswordName
		{
			get { return _passwordName; }
			set
			{
				WillChangeValue("passwordName");
				_passwordName = value;
				DidChangeValue("passwordName");
			}
		}
	}
}
