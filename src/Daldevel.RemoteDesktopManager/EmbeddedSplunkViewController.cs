using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedSplunkViewController")]
	public class EmbeddedSplunkViewController : EmbeddedWebLoginViewController
	{
		public EmbeddedSplunkViewController(EmbeddedConnectionResult embeddedConnectionResult)
			: base(embeddedConnectionResult)
		{
		}

		public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
		{
			base.Setup(connection, openConnectionMode);
			return SetupUrl(Connection.Url, Connection.WebBrowserUrl);
		}
	}
}
