/*
 * Switches the active data source instead of opening a session: Connect looks up the data source
 * whose ID is stored in the connection's SwitchDataSourceID and selects it.
 */
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
	[ConnectorForConnectionTypeDescriptor(typeof(DataSourceConnectionTypeDescriptor), false)]
	public class DataSourceConnector : BaseConnector
	{
		public DataSourceConnector() : base() { }

		public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
		{
			var ds = Kernel.DataSourceService.FindDataSourceByDBID(connection.SwitchDataSourceID);
			// An unknown ID is skipped without a message, and Connect returns null in both cases
			// rather than a ConnectionResult.
			if (ds != null)
			{
				ActionManager.SelectDataSource(ds.ID);
			}

			return null;
		}
	}
}
