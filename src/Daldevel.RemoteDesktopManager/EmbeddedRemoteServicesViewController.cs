using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedRemoteServicesViewController")]
	public class EmbeddedRemoteServicesViewController : EmbeddedRemoteManagementViewController
	{
		public EmbeddedRemoteServicesViewController(IntPtr handle)
			: base(handle)
		{
		}

		public EmbeddedRemoteServicesViewController(Connection connection)
			: base(connection)
		{
		}

		protected override string ListTitle
		{
			get { return UIResources.mnuViewRemoteService; }
		}

		protected override string Query
		{
			get { return "Get-Service"; }
		}

		public override string[] Columns
		{
			get { return new[] { "Name", "DisplayName", "Status", "StartType" }; }
		}
	}
}
