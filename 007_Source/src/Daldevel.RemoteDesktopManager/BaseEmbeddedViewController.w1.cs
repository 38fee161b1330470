// BaseEmbeddedViewController: the views named by the kind of view they are (a remote engine, an embedded explorer)
// rather than by an entry type: their nib is the one of their controller class.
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
