using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("GoogleAuthenticatorLoginViewController")]
	public class GoogleAuthenticatorLoginViewController : BaseViewController
	{
		private string _account;
		private string _key;
		private bool _trustThisDevice;

		#region Constructors

		public GoogleAuthenticatorLoginViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public GoogleAuthenticatorLoginViewController(NSCoder coder) : base(coder)
		{
		}

		public GoogleAuthenticatorLoginViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public GoogleAuthenticatorLoginViewController() : base(nameof(GoogleAuthenticatorLoginViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		/// <summary>The field of the code and the Trust this device box.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var key = new NSTextField { PlaceholderString = UIResources.lblTwoFactorCode };
			key.Bind("value", this, "key", ObjectHelper.NSDictionaryEmpty);
			var trust = new NSButton { Title = UIResources.lblTrustThisDevice };
			trust.SetButtonType(NSButtonType.Switch);
			trust.Bind("value", this, "trustThisDevice", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(key);
			View.AddSubview(trust);
		}

		[Export("account")]
		public string Account
		{
			get { return _account; }
			set
			{
				WillChangeValue("account");
				_account = value;
				DidChangeValue("account");
			}
		}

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

		[Export("trustThisDevice")]
		public bool TrustThisDevice
		{
			get { return _trustThisDevice; }
			set
			{
				WillChangeValue("trustThisDevice");
				_trustThisDevice = value;
				DidChangeValue("trustThisDevice");
			}
		}
	}
}
