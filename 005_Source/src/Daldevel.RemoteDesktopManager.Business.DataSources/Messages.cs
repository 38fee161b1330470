// Fixed texts of the database sources: names in the profiler's log and the name of the user's own vault.
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	internal static class Messages
	{
		public const string GetConnectionsMethodName = "DatabaseConnectionDataSource.GetConnections";

		public const string MyPersonalVault = "My Personal Vault";
	}
}
