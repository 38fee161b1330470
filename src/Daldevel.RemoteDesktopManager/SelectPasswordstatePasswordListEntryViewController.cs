using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectPasswordstatePasswordListEntryViewController")]
	public class SelectPasswordstatePasswordListEntryViewController : BaseViewController
	{
		private bool _showClear;

		#region Constructors

		public SelectPasswordstatePasswordListEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectPasswordstatePasswordListEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectPasswordstatePasswordListEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectPasswordstatePasswordListEntryViewController(CredentialsConnection credentialsConnection) : base(nameof(SelectPasswordstatePasswordListEntryViewController), NSBundle.MainBundle)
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

		public RDMPasswordList CurrentPasswordList { get; set; }
	}
}
