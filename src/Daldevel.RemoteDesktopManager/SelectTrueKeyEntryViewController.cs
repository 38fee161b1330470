using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectTrueKeyEntryViewController")]
	public class SelectTrueKeyEntryViewController : BaseViewController
	{
		private string _passwordName;

		#region Constructors

		public SelectTrueKeyEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectTrueKeyEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectTrueKeyEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectTrueKeyEntryViewController(CredentialsConnection connection) : base(nameof(SelectTrueKeyEntryViewController), NSBundle.MainBundle)
		{
			Connection = connection;
		}

		#endregion

		public CredentialsConnection Connection { get; set; }

		[Export("passwordName")]
		public string PasswordName
		{
			get { return _passwordName; }
			set
			{
				WillChangeValue("passwordName");
				_passwordName = value;
				DidChangeValue("passwordName");
			}
		}
	}
}
