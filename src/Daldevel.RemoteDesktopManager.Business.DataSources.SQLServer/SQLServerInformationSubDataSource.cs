/*
 * Feeds the inherited information view with the server and database that a SQL Server parent
 * connection resolves. A parent of any other type falls back to the inherited values.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources.SQLServer
{
    public class SQLServerInformationSubDataSource : InformationSubDataSource
    {
        public SQLServerInformationSubDataSource()
        {
        }

        protected override string Server
        {
            get
            {
                var mySqlParent = Parent as SQLServerConnectionDataSource;
                // The resolved server is used, not a raw setting, when the parent is a SQL Server
                // connection.
                return mySqlParent == null ? base.Server : mySqlParent.ResolvedServer;
            }
        }

        protected override string Database
        {
            get
            {
                var mySqlParent = Parent as SQLServerConnectionDataSource;
                return mySqlParent == null ? base.Database : mySqlParent.ResolvedDatabase;
            }
        }
    }
}
