/*
 * Shows an inventory report as an embedded view, registered for both flag values of the inventory
 * report descriptor.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
	[ConnectorForConnectionTypeDescriptor(typeof(InventoryReportConnectionTypeDescriptor), true)]
	[ConnectorForConnectionTypeDescriptor(typeof(InventoryReportConnectionTypeDescriptor), false)]
	public class EmbeddedInventoryReportConnector : EmbeddedConnector
	{
		#region Constructors

		public EmbeddedInventoryReportConnector()
		{
		
		}

		#endregion



		#region Connectors Method


		protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
		{
			Connection connection = null;

			// Reads InventoryReport from result.Connection, so both must be non-null here. A
			// non-blank parent ID is looked up through ConnectionManager; otherwise the entry's
			// own connection is used.
			if (!string.IsNullOrWhiteSpace(result.Connection.InventoryReport.ParentConnectionID))
			{
				connection = ConnectionManager.FindConnection(result.Connection.InventoryReport.ParentConnectionID);

			}
			else
			{
				connection = result.Connection;
			}

			// The view controller is built from the full result, not from the resolved connection.
			return new EmbeddedInventoryReportViewController(result);

		}

		#endregion
	}
}
