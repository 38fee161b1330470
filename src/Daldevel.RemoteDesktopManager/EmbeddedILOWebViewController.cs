using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedILOWebViewController")]
	public class EmbeddedILOWebViewController : EmbeddedWebLoginViewController
	{
		public EmbeddedILOWebViewController(EmbeddedConnectionResult embeddedConnectionResult)
			: base(embeddedConnectionResult)
		{
		}

		protected override IWebConnection WebConnection
		{
			get { return Connection == null ? null : Connection.ILO; }
		}

		public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
		{
			base.Setup(connection, openConnectionMode);
			return SetupUrl(Connection.ILO.Url, Connection.Url);
		}
	}
}
