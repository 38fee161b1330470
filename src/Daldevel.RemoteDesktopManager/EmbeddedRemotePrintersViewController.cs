using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedRemotePrintersViewController")]
	public class EmbeddedRemotePrintersViewController : EmbeddedRemoteManagementViewController
	{
		public EmbeddedRemotePrintersViewController(IntPtr handle)
			: base(handle)
		{
		}

		public EmbeddedRemotePrintersViewController(Connection connection)
			: base(connection)
		{
		}

		protected override string ListTitle
		{
			get { return UIResources.mnuViewRemotePrinter; }
		}

		protected override string Query
		{
			get { return "Get-CimInstance Win32_Printer"; }
		}

		public override string[] Columns
		{
			get { return new[] { "Name", "DriverName", "PortName", "Shared", "Default" }; }
		}
	}
}
