using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedCitrixWebViewController")]
	public class EmbeddedCitrixWebViewController : EmbeddedWebLoginViewController
	{
		public EmbeddedCitrixWebViewController(EmbeddedConnectionResult embeddedConnectionResult)
			: base(embeddedConnectionResult)
		{
		}

		protected override IWebConnection WebConnection
		{
			get { return Connection == null ? null : Connection.Citrix; }
		}

		public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
		{
			base.Setup(connection, openConnectionMode);
			return SetupUrl(Connection.Citrix.Url, Connection.Url);
		}
	}
}
