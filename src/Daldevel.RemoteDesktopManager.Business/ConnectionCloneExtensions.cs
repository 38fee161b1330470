namespace Daldevel.RemoteDesktopManager.Business
{
	public static class ConnectionCloneExtensions
	{
		public static Connection Clone(this Connection connection, bool cloneId, bool detachCacheUnmanager)
		{
			return connection.Clone(cloneId, true);
		}
	}
}
