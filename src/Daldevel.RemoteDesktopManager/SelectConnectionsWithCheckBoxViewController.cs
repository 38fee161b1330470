using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectConnectionsWithCheckBoxViewController")]
	public class SelectConnectionsWithCheckBoxViewController : BaseViewController
	{
		#region Constructors

		public SelectConnectionsWithCheckBoxViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectConnectionsWithCheckBoxViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectConnectionsWithCheckBoxViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectConnectionsWithCheckBoxViewController(Connection[] connections) : base(nameof(SelectConnectionsWithCheckBoxViewController), NSBundle.MainBundle)
		{
			Connections = connections;
		}

		#endregion

		public Connection[] Connections { get; set; }

		public Connection[] CheckedConnections { get; set; }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (CheckedConnections == null)
			{
				CheckedConnections = Connections ?? new Connection[0];
			}
		}
	}
}
