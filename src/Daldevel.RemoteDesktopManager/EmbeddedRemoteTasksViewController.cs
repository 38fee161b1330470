using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedRemoteTasksViewController")]
	public class EmbeddedRemoteTasksViewController : EmbeddedRemoteManagementViewController
	{
		public EmbeddedRemoteTasksViewController(IntPtr handle)
			: base(handle)
		{
		}

		public EmbeddedRemoteTasksViewController(Connection connection)
			: base(connection)
		{
		}

		protected override string ListTitle
		{
			get { return UIResources.mnuViewRemoteTask; }
		}

		protected override string Query
		{
			get { return "Get-ScheduledTask"; }
		}

		public override string[] Columns
		{
			get { return new[] { "TaskName", "TaskPath", "State" }; }
		}
	}
}
