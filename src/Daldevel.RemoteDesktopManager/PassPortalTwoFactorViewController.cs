using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PassPortalTwoFactorViewController")]
	public class PassPortalTwoFactorViewController : BaseViewController
	{
		private string _twoFactorType;
		private string _code;

		#region Constructors

		public PassPortalTwoFactorViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PassPortalTwoFactorViewController(NSCoder coder) : base(coder)
		{
		}

		public PassPortalTwoFactorViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public PassPortalTwoFactorViewController(string twoFactorType) : base(nameof(PassPortalTwoFactorViewController), NSBundle.MainBundle)
		{
			TwoFactorType = twoFactorType;
		}

		#endregion

		[Export("twoFactorType")]
		public string TwoFactorType
		{
			get { return _twoFactorType; }
			set
			{
				WillChangeValue("twoFactorType");
				_twoFactorType = value;
				DidChangeValue("twoFactorType");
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
