using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ZohoLoginViewController")]
	public class ZohoLoginViewController : BaseViewController
	{
		private string _password;

		#region Constructors

		public ZohoLoginViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ZohoLoginViewController(NSCoder coder) : base(coder)
		{
		}

		public ZohoLoginViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public ZohoLoginViewController() : base(nameof(ZohoLoginViewController), NSBundle.MainBundle)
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
	}
}
