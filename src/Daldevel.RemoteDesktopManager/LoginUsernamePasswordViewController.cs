using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("LoginUsernamePasswordViewController")]
	public class LoginUsernamePasswordViewController : BaseViewController
	{
		private string _username;
		private string _password;

		private readonly string _title;

		#region Constructors

		public LoginUsernamePasswordViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public LoginUsernamePasswordViewController(NSCoder coder) : base(coder)
		{
		}

		public LoginUsernamePasswordViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public LoginUsernamePasswordViewController(string username = null, string password = null, string title = null, Core.Graphics.IImage icon = null) : base(nameof(LoginUsernamePasswordViewController), NSBundle.MainBundle)
		{
			Username = username;
			Password = password;
			_title = title;
			Icon = icon;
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

		public Core.Graphics.IImage Icon { get; set; }

		/// <summary>The title, and the user name and password fields bound to the login.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (!string.IsNullOrEmpty(_title))
			{
				Title = _title;
			}

			foreach (var field in new (NSTextField Field, string Key)[] { (new NSTextField { PlaceholderString = Properties.UIResources.lblUserName }, "username"), (new NSSecureTextField { PlaceholderString = Properties.UIResources.lblPassword }, "password") })
			{
				field.Field.Bind("value", this, field.Key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(field.Field);
			}
		}
	}
}
