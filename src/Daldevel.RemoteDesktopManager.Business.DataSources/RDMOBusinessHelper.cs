namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public static class RDMOBusinessHelper
	{
		public static string GetMetaDataString(Connection connection)
		{
			return connection?.GetMetaDataString();
		}
	}
}
