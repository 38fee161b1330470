using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RDMOLoginViewController")]
	public class RDMOLoginViewController : BaseViewController
	{
		private string _email;
		private string _password;
		private bool _hideAutomaticSignIn;
		private bool _automaticSignIn;

		#region Constructors

		public RDMOLoginViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMOLoginViewController(NSCoder coder) : base(coder)
		{
		}

		public RDMOLoginViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public RDMOLoginViewController() : base(nameof(RDMOLoginViewController), NSBundle.MainBundle)
		{
		}

		#endregion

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

		public RDMOLoginMode Mode { get; set; }

		[Export("hideAutomaticSignIn")]
		public bool HideAutomaticSignIn
		{
			get { return _hideAutomaticSignIn; }
			set
			{
				WillChangeValue("hideAutomaticSignIn");
				_hideAutomaticSignIn = value;
				DidChangeValue("hideAutomaticSignIn");
			}
		}

		[Export("automaticSignIn")]
		public bool AutomaticSignIn
		{
			get { return _automaticSignIn; }
			set
			{
				WillChangeValue("automaticSignIn");
				_automaticSignIn = value;
				DidChangeValue("automaticSignIn");
			}
		}
	}
}
