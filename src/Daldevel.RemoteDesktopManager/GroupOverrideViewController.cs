using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("GroupOverrideViewController")]
	public class GroupOverrideViewController : BaseViewController
	{
		#region Constructors

		public GroupOverrideViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public GroupOverrideViewController(NSCoder coder) : base(coder)
		{
		}

		public GroupOverrideViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public GroupOverrideViewController(BaseConnectionOverride connectionOverride, Connection connection, ConnectionOverrideMode connectionOverrideMode) : base(nameof(GroupOverrideViewController), NSBundle.MainBundle)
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
