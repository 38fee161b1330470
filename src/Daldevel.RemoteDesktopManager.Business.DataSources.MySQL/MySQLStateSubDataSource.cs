/*
 * Declares that the MySQL state store supports the state features and marking running entries as
 * closed.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources.MySQL
{
    public class MySQLStateSubDataSource : DatabaseStateSubDataSource
    {
        public MySQLStateSubDataSource()
        {
        }

        public override bool IsSupported
        {
            get{return true;}
        }

        /// <summary>
        /// The inherited support flags are overridden to true, so callers checking them enable
        /// these features.
        /// </summary>
        public override bool IsSupportedMarkAsClosedRunnings
        {
            get { return true; }
        }
    }
}
