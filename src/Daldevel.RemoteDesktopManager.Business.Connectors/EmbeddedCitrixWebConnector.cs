/*
 * Declares two connectors for the Citrix web connection type, told apart by the attribute's
 * boolean flag. The false one hands the connection to the web browser service. The true one builds
 * an embedded Citrix web view controller from the connection result.
 */
using System.Windows.Forms;
using AppKit;
using CoreGraphics;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
	[ConnectorForConnectionTypeDescriptor(typeof(CitrixWebConnectionTypeDescriptor), false)]
	public class CitrixWebConnector : WebBrowserConnector
	{
		public CitrixWebConnector() : base() { }

		public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
		{
			// Passes the connection, its Citrix settings, and the URL and browser application read
			// from those settings, then returns the service's result unchanged.
			return Kernel.WebBrowserService.OpenBrowser(connection, connection.Citrix, connection.Citrix.Url,
				connection.Citrix.WebBrowserApplication, openConnectionMode);
		}
	}

	[ConnectorForConnectionTypeDescriptor(typeof(CitrixWebConnectionTypeDescriptor), true)]
	public class EmbeddedCitrixWebConnector : EmbeddedConnector
	{
		public EmbeddedCitrixWebConnector() : base() { }

		protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
		{
			return new EmbeddedCitrixWebViewController(result);
		}
	}
}
