/*
 * Registers for the iDRAC descriptor with a true flag and supplies an embedded web view for the
 * session.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
	[ConnectorForConnectionTypeDescriptor(typeof(IDracConnectionTypeDescriptor), true)]
	public class EmbeddedIDracConnector : EmbeddedConnector
	{
		#region Constructors

		public EmbeddedIDracConnector()
		{
		
		}

		#endregion


		#region Connectors Method

		/// <summary>
		/// Always returns a new iDRAC web view controller built from the connection result.
		/// </summary>
		protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
		{
			return new EmbeddedIDracWebViewController(result);
		}

		#endregion
	}
}
