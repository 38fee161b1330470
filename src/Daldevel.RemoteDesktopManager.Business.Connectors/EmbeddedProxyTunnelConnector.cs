/*
 * Serves proxy tunnel connections under both flag values of the descriptor attribute, always
 * through the same embedded view.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
	/// <summary>
	/// Two attributes register this one class for the true and the false flag of the same
	/// descriptor.
	/// </summary>
	[ConnectorForConnectionTypeDescriptor(typeof(ProxyTunnelConnectionTypeDescriptor), true)]
	[ConnectorForConnectionTypeDescriptor(typeof(ProxyTunnelConnectionTypeDescriptor), false)]
	public class EmbeddedProxyTunnelConnector : EmbeddedConnector
	{
		#region Constructors

		public EmbeddedProxyTunnelConnector()
		{
		
		}

		#endregion


		#region Connectors Method

		protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
		{
			// Always creates a new proxy tunnel view controller.
			return new EmbeddedProxyTunnelViewController(result);
		}

		#endregion
	}
}
