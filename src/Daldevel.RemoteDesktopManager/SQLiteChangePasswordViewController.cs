using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SQLiteChangePasswordViewController")]
	public class SQLiteChangePasswordViewController : BaseViewController
	{
		private bool _hideNoPassword;
		private bool _noPassword;
		private string _password;
		private string _confirmPassword;

		#region Constructors

		public SQLiteChangePasswordViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SQLiteChangePasswordViewController(NSCoder coder) : base(coder)
		{
		}

		public SQLiteChangePasswordViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SQLiteChangePasswordViewController(bool hideNoPassword = false) : base(nameof(SQLiteChangePasswordViewController), NSBundle.MainBundle)
		{
			HideNoPassword = hideNoPassword;
		}

		#endregion

		[Export("hideNoPassword")]
		public bool HideNoPassword
		{
			get { return _hideNoPassword; }
			set
			{
				WillChangeValue("hideNoPassword");
				_hideNoPassword = value;
				DidChangeValue("hideNoPassword");
			}
		}

		[Export("noPassword")]
		public bool NoPassword
		{
			get { return _noPassword; }
			set
			{
				WillChangeValue("noPassword");
				_noPassword = value;
				DidChangeValue("noPassword");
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

		[Export("confirmPassword")]
		public string ConfirmPassword
		{
			get { return _confirmPassword; }
			set
			{
				WillChangeValue("confirmPassword");
				_confirmPassword = value;
				DidChangeValue("confirmPassword");
			}
		}

		public override bool OnBeforeOKClick()
		{
			if (NoPassword && !HideNoPassword)
			{
				Password = string.Empty;
				return true;
			}

			return Password == ConfirmPassword;
		}
	}
}
