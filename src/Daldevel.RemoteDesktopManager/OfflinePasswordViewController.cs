using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("OfflinePasswordViewController")]
	public class OfflinePasswordViewController : BaseViewController
	{
		private string _password;
		private bool _isForceClearVisible;

		#region Constructors

		public OfflinePasswordViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public OfflinePasswordViewController(NSCoder coder) : base(coder)
		{
		}

		public OfflinePasswordViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public OfflinePasswordViewController() : base(nameof(OfflinePasswordViewController), NSBundle.MainBundle)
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

		[Export("isForceClearVisible")]
		public bool IsForceClearVisible
		{
			get { return _isForceClearVisible; }
			set
			{
				WillChangeValue("isForceClearVisible");
				_isForceClearVisible = value;
				DidChangeValue("isForceClearVisible");
			}
		}
	}
}
