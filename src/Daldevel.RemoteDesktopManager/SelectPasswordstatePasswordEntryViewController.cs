using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectPasswordstatePasswordEntryViewController")]
	public class SelectPasswordstatePasswordEntryViewController : BaseViewController
	{
		private bool _showClear;

		#region Constructors

		public SelectPasswordstatePasswordEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectPasswordstatePasswordEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectPasswordstatePasswordEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectPasswordstatePasswordEntryViewController(CredentialsConnection credentialsConnection) : base(nameof(SelectPasswordstatePasswordEntryViewController), NSBundle.MainBundle)
		{
			CredentialsConnection = credentialsConnection;
		}

		#endregion

		public CredentialsConnection CredentialsConnection { get; set; }

		[Export("showClear")]
		public bool ShowClear
		{
			get { return _showClear; }
			set
			{
				WillChangeValue("showClear");
				_showClear = value;
				DidChangeValue("showClear");
			}
		}

		public RDMPassword CurrentPassword { get; set; }
	}
}
