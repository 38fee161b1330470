/*
 * Registers for the ILO descriptor with a true flag and supplies an embedded ILO web view.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
	[ConnectorForConnectionTypeDescriptor(typeof(ILOConnectionTypeDescriptor), true)]
	public class EmbeddedILOConnector : EmbeddedConnector
	{
		#region Constructors

		public EmbeddedILOConnector()
		{
		
		}

		#endregion

		#region Connectors Method

		/// <summary>
		/// Always creates a new ILO web view controller from the given result.
		/// </summary>
		protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
		{
			return new EmbeddedILOWebViewController(result);
		}

		#endregion
	}
}
