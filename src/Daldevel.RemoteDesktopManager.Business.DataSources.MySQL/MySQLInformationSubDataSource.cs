/*
 * Supplies MySQL-specific host and schema values and labels to the inherited information view,
 * reading them from the parent connection when it is a MySQL connection.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources.MySQL
{
    public class MySQLInformationSubDataSource : InformationSubDataSource
    {
        public MySQLInformationSubDataSource()
        {
        }

        protected override string Server
        {
            get
            {
                var mySqlParent = Parent as MySQLConnectionDataSource;
                return mySqlParent == null ? base.Database : mySqlParent.Host;
            }
        }

        protected override string ServerLabel
        {
            // The server value is shown under the Host caption from the UI resources.
            get { return Daldevel.RemoteDesktopManager.Properties.UIResources.lblHost; }
        }

        protected override string DatabaseLabel
        {
            // The database value is shown under the Schema caption.
            get { return Daldevel.RemoteDesktopManager.Properties.UIResources.lblSchema; }
        }

        protected override string Database
        {
            get
            {
                var mySqlParent = Parent as MySQLConnectionDataSource;
                // If the parent is not a MySQL connection, the inherited database value is used
                // instead.
                return mySqlParent == null ? base.Database : mySqlParent.Database;
            }
        }
    }
}
