using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ResetPasswordViewController")]
	public class ResetPasswordViewController : BaseViewController
	{
		private string _password;
		private string _confirmPassword;

		#region Constructors

		public ResetPasswordViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ResetPasswordViewController(NSCoder coder) : base(coder)
		{
		}

		public ResetPasswordViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public ResetPasswordViewController() : base(nameof(ResetPasswordViewController), NSBundle.MainBundle)
		{
		}

		#endregion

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
			return !string.IsNullOrEmpty(Password) && Password == ConfirmPassword;
		}
	}
}
