// The searchable meta data of an entry (its meta information as XML), as the database sources and the packer store it.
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
