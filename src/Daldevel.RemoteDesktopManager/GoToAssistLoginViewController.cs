using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("GoToAssistLoginViewController")]
	public class GoToAssistLoginViewController : BaseViewController
	{
		private string _username;
		private string _password;
		private bool _autoLogin;
		private string _redirectUrl;
		private string _authenticationUrl;
		private string _code;

		#region Constructors

		public GoToAssistLoginViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public GoToAssistLoginViewController(NSCoder coder) : base(coder)
		{
		}

		public GoToAssistLoginViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public GoToAssistLoginViewController(string username, string password, bool autoLogin, string redirectUrl, string authenticationUrl) : base(nameof(GoToAssistLoginViewController), NSBundle.MainBundle)
		{
			Username = username;
			Password = password;
			AutoLogin = autoLogin;
			RedirectUrl = redirectUrl;
			AuthenticationUrl = authenticationUrl;
		}

		#endregion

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

		[Export("autoLogin")]
		public bool AutoLogin
		{
			get { return _autoLogin; }
			set
			{
				WillChangeValue("autoLogin");
				_autoLogin = value;
				DidChangeValue("autoLogin");
			}
		}

		[Export("redirectUrl")]
		public string RedirectUrl
		{
			get { return _redirectUrl; }
			set
			{
				WillChangeValue("redirectUrl");
				_redirectUrl = value;
				DidChangeValue("redirectUrl");
			}
		}

		[Export("authenticationUrl")]
		public string AuthenticationUrl
		{
			get { return _authenticationUrl; }
			set
			{
				WillChangeValue("authenticationUrl");
				_authenticationUrl = value;
				DidChangeValue("authenticationUrl");
			}
		}

		[Export("code")]
		public string Code
		{
			get { return _code; }
			set
			{
				WillChangeValue("code");
				_code = value;
				DidChangeValue("code");
			}
		}
	}
}
