/*
 * Declares one embedded connector for the Splunk connection type under both values of the
 * attribute's flag, so both declarations share the same embedded behavior. Its frame is a Splunk
 * view controller built from the connection result.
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
	[ConnectorForConnectionTypeDescriptor(typeof(SplunkConnectionTypeDescriptor), false)]
	[ConnectorForConnectionTypeDescriptor(typeof(SplunkConnectionTypeDescriptor), true)]
	public class EmbeddedSplunkConnector : EmbeddedConnector
	{
		public EmbeddedSplunkConnector() : base() { }

		protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
		{
			return new EmbeddedSplunkViewController(result);
		}
	}
}
