using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectTrueKeyAccountViewController")]
	public class SelectTrueKeyAccountViewController : BaseViewController
	{
		private string _serverURL;

		#region Constructors

		public SelectTrueKeyAccountViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectTrueKeyAccountViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectTrueKeyAccountViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectTrueKeyAccountViewController() : base(nameof(SelectTrueKeyAccountViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		public CredentialsConnection CredentialsConnection { get; set; }

		[Export("serverURL")]
		public string ServerURL
		{
			get { return _serverURL; }
			set
			{
				WillChangeValue("serverURL");
				_serverURL = value;
				DidChangeValue("serverURL");
			}
		}

		public Daldevel.TrueKeyManagement.TrueKeyAccount SelectedAccount { get; set; }
	}
}
