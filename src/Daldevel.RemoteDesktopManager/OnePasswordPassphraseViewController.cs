using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("OnePasswordPassphraseViewController")]
	public class OnePasswordPassphraseViewController : BaseViewController
	{
		private string _database;
		private string _password;

		#region Constructors

		public OnePasswordPassphraseViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public OnePasswordPassphraseViewController(NSCoder coder) : base(coder)
		{
		}

		public OnePasswordPassphraseViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public OnePasswordPassphraseViewController() : base(nameof(OnePasswordPassphraseViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("database")]
		public string Database
		{
			get { return _database; }
			set
			{
				WillChangeValue("database");
				_database = value;
				DidChangeValue("database");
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
