/*
 * MySQL to-do store with no behaviour of its own beyond the database base class.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources.MySQL
{
    public class MySQLTodoSubDataSource : DatabaseTodoSubDataSource
	{
        public MySQLTodoSubDataSource()
		{
		}
	}
}
