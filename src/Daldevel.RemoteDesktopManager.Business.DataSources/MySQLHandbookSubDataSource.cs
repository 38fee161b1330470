/*
 * MySQL handbook store relying entirely on the shared database handbook behaviour.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class MySQLHandbookSubDataSource : DatabaseHandbookSubDataSource
    {
        public MySQLHandbookSubDataSource()
        {
        }
    }
}
