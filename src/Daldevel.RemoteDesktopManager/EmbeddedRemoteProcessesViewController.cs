using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedRemoteProcessesViewController")]
	public class EmbeddedRemoteProcessesViewController : EmbeddedRemoteManagementViewController
	{
		public EmbeddedRemoteProcessesViewController(IntPtr handle)
			: base(handle)
		{
		}

		public EmbeddedRemoteProcessesViewController(Connection connection)
			: base(connection)
		{
		}

		protected override string ListTitle
		{
			get { return UIResources.mnuViewRemoteProcess; }
		}

		protected override string Query
		{
			get { return "Get-Process"; }
		}

		public override string[] Columns
		{
			get { return new[] { "Id", "ProcessName", "CPU", "WorkingSet64" }; }
		}
	}
}
