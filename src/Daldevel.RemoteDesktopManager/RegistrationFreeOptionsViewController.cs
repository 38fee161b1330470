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
	[Register("RegistrationFreeOptionsViewController")]
	public class RegistrationFreeOptionsViewController : BaseViewController
	{
		private string _email;
		private bool _shouldClose;

		#region Constructors

		public RegistrationFreeOptionsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RegistrationFreeOptionsViewController(NSCoder coder) : base(coder)
		{
		}

		public RegistrationFreeOptionsViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public RegistrationFreeOptionsViewController() : base(nameof(RegistrationFreeOptionsViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		/// <summary>The field of the email.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var email = new NSTextField { PlaceholderString = UIResources.lblEmailAddress };
			email.Bind("value", this, "email", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(email);
		}

		[Export("email")]
		public string Email
		{
			get { return _email; }
			set
			{
				WillChangeValue("email");
				_email = value;
				DidChangeValue("email");
			}
		}

		[Export("shouldClose")]
		public bool ShouldClose
		{
			get { return _shouldClose; }
			set
			{
				WillChangeValue("shouldClose");
				_shouldClose = value;
				DidChangeValue("shouldClose");
			}
		}
	}
}
