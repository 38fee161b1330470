/*
 * Reuses the MySQL security store for MariaDB, changing only the offline password warning.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class MariaDBSecuritySubDataSource : MySQLSecuritySubDataSource
    {
        public MariaDBSecuritySubDataSource()
        {
        }

        /// <summary>
        /// Replaces the inherited warning text with an empty string.
        /// </summary>
        public override string OfflinePasswordValidationWarning
        {
            get { return string.Empty; }
        }
    }
}
