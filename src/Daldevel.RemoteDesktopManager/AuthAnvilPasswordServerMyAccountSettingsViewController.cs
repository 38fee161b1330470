using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.CredentialResolverTypeDescriptors.Resolvers;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AuthAnvilPasswordServerMyAccountSettingsViewController")]
	public class AuthAnvilPasswordServerMyAccountSettingsViewController : BaseViewController
	{
		private string _username;
		private string _password;
		private string _domain;

		#region Constructors

		public AuthAnvilPasswordServerMyAccountSettingsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AuthAnvilPasswordServerMyAccountSettingsViewController(NSCoder coder) : base(coder)
		{
		}

		public AuthAnvilPasswordServerMyAccountSettingsViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		/// <summary>
		/// The account of the user's own settings (no credential entry).
		/// </summary>
		public AuthAnvilPasswordServerMyAccountSettingsViewController() : this((CredentialsConnection)null)
		{
		}

		public AuthAnvilPasswordServerMyAccountSettingsViewController(CredentialsConnection connection) : base(nameof(AuthAnvilPasswordServerMyAccountSettingsViewController), NSBundle.MainBundle)
		{
			Connection = connection;
		}

		#endregion

		public CredentialsConnection Connection { get; set; }

		[Export("username")]
		public string Username
		{
			get { return _username; }
			set
			{
				WillChangeValue("username");
				_username = value;
				DidChangeValue("username");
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

		[Export("domain")]
		public string Domain
		{
			get { return _domain; }
			set
			{
				WillChangeValue("domain");
				_domain = value;
				DidChangeValue("domain");
			}
		}

		public AuthAnvilPasswordServerCredential Credential { get; set; }

		public override bool OnBeforeOKClick()
		{
			Credential = new AuthAnvilPasswordServerCredential { Username = Username, Password = Password, Domain = Domain };
			return true;
		}
	}
}
