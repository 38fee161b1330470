namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	internal static class Messages
	{
		public const string GetConnectionsMethodName = "DatabaseConnectionDataSource.GetConnections";

		public const string MyPersonalVault = "My Personal Vault";
	}
}
