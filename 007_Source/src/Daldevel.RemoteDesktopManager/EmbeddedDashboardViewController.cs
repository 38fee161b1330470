using System;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedDashboardViewController")]
	public class EmbeddedDashboardViewController : BaseEmbeddedViewController
	{
		private DashboardConnectionViewController dashboard;

		public EmbeddedDashboardViewController(IntPtr handle)
			: base(handle)
		{
		}

		public EmbeddedDashboardViewController(EmbeddedConnectionResult embeddedConnectionResult)
			: base(embeddedConnectionResult)
		{
		}

		public override void LoadView()
		{
			this.dashboard = new DashboardConnectionViewController();
			this.View = this.dashboard.View;
			this.ShowConnection(this.Connection);
		}

		public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
		{
			if (!base.Setup(connection, openConnectionMode))
			{
				return false;
			}

			this.ShowConnection(connection);
			return true;
		}

		private void ShowConnection(Connection connection)
		{
			if (this.dashboard != null && connection != null)
			{
				this.dashboard.ConnectionModel = new ConnectionModel(connection);
			}
		}
	}
}
