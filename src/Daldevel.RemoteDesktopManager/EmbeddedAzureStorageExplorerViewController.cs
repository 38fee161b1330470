using System;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedAzureStorageExplorerViewController")]
	public class EmbeddedAzureStorageExplorerViewController : BaseEmbeddedViewController
	{
		public EmbeddedAzureStorageExplorerViewController(IntPtr handle) : base(handle)
		{
		}

		public EmbeddedAzureStorageExplorerViewController(EmbeddedConnectionResult embeddedConnectionResult)
			: base(embeddedConnectionResult, "EmbeddedAzureStorageExplorerView")
		{
		}

		public new EmbeddedAzureStorageExplorerView View
		{
			get { return base.View as EmbeddedAzureStorageExplorerView; }
		}
	}
}
