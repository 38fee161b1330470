namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public partial class RDMSConnectionDataSource
	{
		/// <summary>The root of the server's PAM tree.</summary>
		public BrokeringTreeItem GetPamBrokeringTree()
		{
			return Client.GetPamBrokeringTree();
		}
	}

	public partial class RDMSWebClient
	{
		public BrokeringTreeItem GetPamBrokeringTree()
		{
			throw NotConnected();
		}
	}
}
