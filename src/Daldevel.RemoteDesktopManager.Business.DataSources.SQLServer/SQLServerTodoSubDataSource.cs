/*
 * SQL Server to-do store with all behaviour inherited from the database base class.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources.SQLServer
{
    public class SQLServerTodoSubDataSource : DatabaseTodoSubDataSource
	{
        public SQLServerTodoSubDataSource()
		{
		}
	}
}
