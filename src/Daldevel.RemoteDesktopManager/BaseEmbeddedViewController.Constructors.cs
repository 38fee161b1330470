using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager
{
	public partial class BaseEmbeddedViewController
	{
		public BaseEmbeddedViewController(EmbeddedConnectionResult embeddedConnectionResult, RemoteEngine remoteEngine)
			: this(embeddedConnectionResult, (string)null)
		{
		}

		public BaseEmbeddedViewController(EmbeddedConnectionResult embeddedConnectionResult, Constants.EmbeddedConnectionType embeddedConnectionType)
			: this(embeddedConnectionResult, (string)null)
		{
		}
	}
}
