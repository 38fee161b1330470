using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedRemoteSharesViewController")]
	public class EmbeddedRemoteSharesViewController : EmbeddedRemoteManagementViewController
	{
		public EmbeddedRemoteSharesViewController(IntPtr handle)
			: base(handle)
		{
		}

		public EmbeddedRemoteSharesViewController(Connection connection)
			: base(connection)
		{
		}

		protected override string ListTitle
		{
			get { return UIResources.mnuViewRemoteShare; }
		}

		protected override string Query
		{
			get { return "Get-CimInstance Win32_Share"; }
		}

		public override string[] Columns
		{
			get { return new[] { "Name", "Path", "Description" }; }
		}
	}
}
