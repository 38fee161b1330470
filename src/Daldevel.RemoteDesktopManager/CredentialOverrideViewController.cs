using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("CredentialOverrideViewController")]
	public class CredentialOverrideViewController : BaseViewController
	{
		#region Constructors

		public CredentialOverrideViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public CredentialOverrideViewController(NSCoder coder) : base(coder)
		{
		}

		public CredentialOverrideViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public CredentialOverrideViewController(BaseConnectionOverride connectionOverride, Connection connection, ConnectionOverrideMode connectionOverrideMode) : base(nameof(CredentialOverrideViewController), NSBundle.MainBundle)
		{
			ConnectionOverride = connectionOverride;
			Connection = connection;
			ConnectionOverrideMode = connectionOverrideMode;
		}

		#endregion

		public BaseConnectionOverride ConnectionOverride { get; set; }

		public Connection Connection { get; set; }

		public ConnectionOverrideMode ConnectionOverrideMode { get; set; }
	}
}
