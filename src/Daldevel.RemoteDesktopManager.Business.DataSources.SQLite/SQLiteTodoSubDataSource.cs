/*
 * SQLite to-do store adding nothing to the shared database to-do behaviour.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources.SQLite
{
    public class SQLiteTodoSubDataSource : DatabaseTodoSubDataSource
	{
        public SQLiteTodoSubDataSource()
		{
		}
	}
}
