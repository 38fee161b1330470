using System;
using System.Collections.Generic;
using System.Linq;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionCredentialsViewController")]
	[ViewForConnectionType(ConnectionType.Credential)]
	public class ConnectionCredentialsViewController : BaseConnectionViewController
	{
		#region Constructors

		public ConnectionCredentialsViewController(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionCredentialsViewController(NSCoder coder)
			: base(coder)
		{
		}

		public ConnectionCredentialsViewController(Connection connection)
			: base(connection, "ConnectionCredentialsViewController", NSBundle.MainBundle)
		{
		}

		#endregion
	}
}
