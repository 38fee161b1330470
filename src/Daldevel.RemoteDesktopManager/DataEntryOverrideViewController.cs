using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DataEntryOverrideViewController")]
	public class DataEntryOverrideViewController : BaseViewController
	{
		#region Constructors

		public DataEntryOverrideViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DataEntryOverrideViewController(NSCoder coder) : base(coder)
		{
		}

		public DataEntryOverrideViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public DataEntryOverrideViewController(BaseConnectionOverride connectionOverride, Connection connection, ConnectionOverrideMode connectionOverrideMode) : base(nameof(DataEntryOverrideViewController), NSBundle.MainBundle)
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
