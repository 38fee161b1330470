using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("LastPassTwoFactorAuthenticationViewController")]
	public class LastPassTwoFactorAuthenticationViewController : BaseViewController
	{
		private string _key;

		#region Constructors

		public LastPassTwoFactorAuthenticationViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public LastPassTwoFactorAuthenticationViewController(NSCoder coder) : base(coder)
		{
		}

		public LastPassTwoFactorAuthenticationViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public LastPassTwoFactorAuthenticationViewController(SecondFactorMethod method) : base(nameof(LastPassTwoFactorAuthenticationViewController), NSBundle.MainBundle)
		{
			Method = method;
		}

		#endregion

		public SecondFactorMethod Method { get; set; }

		[Export("key")]
		public string Key
		{
			get { return _key; }
			set
			{
				WillChangeValue("key");
				_key = value;
				DidChangeValue("key");
			}
		}
	}
}
