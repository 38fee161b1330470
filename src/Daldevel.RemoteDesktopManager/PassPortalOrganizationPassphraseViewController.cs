using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PassPortalOrganizationPassphraseViewController")]
	public class PassPortalOrganizationPassphraseViewController : BaseViewController
	{
		private string _passphrase;

		#region Constructors

		public PassPortalOrganizationPassphraseViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PassPortalOrganizationPassphraseViewController(NSCoder coder) : base(coder)
		{
		}

		public PassPortalOrganizationPassphraseViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public PassPortalOrganizationPassphraseViewController() : base(nameof(PassPortalOrganizationPassphraseViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("passphrase")]
		public string Passphrase
		{
			get { return _passphrase; }
			set
			{
				WillChangeValue("passphrase");
				_passphrase = value;
				DidChangeValue("passphrase");
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var passphrase = new NSSecureTextField { PlaceholderString = Properties.UIResources.lblOrganizationPassphrase };
			passphrase.Bind("value", this, "passphrase", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(passphrase);
		}
	}
}
