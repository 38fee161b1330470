using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedLogMeInViewController")]
	public class EmbeddedLogMeInViewController : EmbeddedWebLoginViewController
	{
		public EmbeddedLogMeInViewController(EmbeddedConnectionResult embeddedConnectionResult)
			: base(embeddedConnectionResult)
		{
		}

		protected override IWebConnection WebConnection
		{
			get { return Connection == null ? null : Connection.LogMeIn; }
		}

		public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
		{
			base.Setup(connection, openConnectionMode);
			return SetupUrl(Connection.LogMeIn.Url, Connection.Url);
		}
	}
}
