// ConnectionCloneExtensions: the copy of an entry that an editor works on (Clone(cloneId:, detachCacheUnmanager:)):
// a deep copy, with the same ID when cloneId is set (a new one otherwise), its sub-entries copied too. A copy made
// through the stored form holds no link to the loaded entries, so it is always detached from their cache.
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
