using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedRemoteProgramsViewController")]
	public class EmbeddedRemoteProgramsViewController : EmbeddedRemoteManagementViewController
	{
		public EmbeddedRemoteProgramsViewController(IntPtr handle)
			: base(handle)
		{
		}

		public EmbeddedRemoteProgramsViewController(Connection connection)
			: base(connection)
		{
		}

		protected override string ListTitle
		{
			get { return UIResources.mnuViewRemoteProgram; }
		}

		protected override string Query
		{
			get { return "Get-ItemProperty 'HKLM:\\Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\*', 'HKLM:\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\*' -ErrorAction SilentlyContinue | Where-Object { $_.DisplayName } | Sort-Object DisplayName"; }
		}

		public override string[] Columns
		{
			get { return new[] { "DisplayName", "DisplayVersion", "Publisher", "InstallDate" }; }
		}
	}
}
