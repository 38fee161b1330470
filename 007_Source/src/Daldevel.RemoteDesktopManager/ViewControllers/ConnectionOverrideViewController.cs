// The dialog that edits the user's override of the settings of a session.
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionOverrideViewController")]
	public class ConnectionOverrideViewController : BaseViewController
	{
		#region Constructors

		public ConnectionOverrideViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionOverrideViewController(NSCoder coder) : base(coder)
		{
		}

		public ConnectionOverrideViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public ConnectionOverrideViewController(BaseConnectionOverride connectionOverride, Connection connection, ConnectionOverrideMode connectionOverrideMode) : base(nameof(ConnectionOverrideViewController), NSBundle.MainBundle)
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
