using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SecretServerPasswordViewController")]
	public class SecretServerPasswordViewController : BaseViewController
	{
		private string _organization;
		private string _domain;
		private string _username;
		private bool _useRadius;
		private string _password;
		private string _radiusPassword;

		#region Constructors

		public SecretServerPasswordViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SecretServerPasswordViewController(NSCoder coder) : base(coder)
		{
		}

		public SecretServerPasswordViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SecretServerPasswordViewController(string organization, string domain, string username, bool useRadius) : base(nameof(SecretServerPasswordViewController), NSBundle.MainBundle)
		{
			Organization = organization;
			Domain = domain;
			Username = username;
			UseRadius = useRadius;
		}

		#endregion

		[Export("organization")]
		public string Organization
		{
			get { return _organization; }
			set
			{
				WillChangeValue("organization");
				_organization = value;
				DidChangeValue("organization");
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

		[Export("useRadius")]
		public bool UseRadius
		{
			get { return _useRadius; }
			set
			{
				WillChangeValue("useRadius");
				_useRadius = value;
				DidChangeValue("useRadius");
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

		[Export("radiusPassword")]
		public string RadiusPassword
		{
			get { return _radiusPassword; }
			set
			{
				WillChangeValue("radiusPassword");
				_radiusPassword = value;
				DidChangeValue("radiusPassword");
			}
		}

		public SecretServerCredential Credential { get; set; }

		public override bool OnBeforeOKClick()
		{
			Credential = new SecretServerCredential
			{
				Organization = Organization,
				Domain = Domain,
				Username = Username,
				Password = Password,
				RadiusPassword = UseRadius ? RadiusPassword : null,
			};
			return true;
		}
	}
}
