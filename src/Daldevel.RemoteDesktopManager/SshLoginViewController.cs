using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SshLoginViewController")]
	public class SshLoginViewController : BaseViewController
	{
		private string _userName;
		private string _password;

		#region Constructors

		public SshLoginViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SshLoginViewController(NSCoder coder) : base(coder)
		{
		}

		public SshLoginViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SshLoginViewController() : base(nameof(SshLoginViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("userName")]
		public string UserName
		{
			get { return _userName; }
			set
			{
				WillChangeValue("userName");
				_userName = value;
				DidChangeValue("userName");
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
	}
}
