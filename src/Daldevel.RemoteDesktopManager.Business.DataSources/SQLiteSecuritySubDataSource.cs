/*
 * SQLite security sub data source made only of fixed capability flags. Offline two-factor and
 * system administrator are true, while security groups, users, Windows authentication and overall
 * support are false.
 */
using System.Security.Cryptography;
using MySql.Data.MySqlClient;
using Daldevel.RemoteDesktopManager.Business;
using System.Data.Common;
using System.Data.SQLite;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class SQLiteSecuritySubDataSource : DatabaseSecuritySubDataSource
    {
        public SQLiteSecuritySubDataSource()
        {
        }
        public override bool IsOfflineTwoFactorSupported
        {
            get { return true; }
        }
        public override bool IsSecurityGroupSupported
        {
            get { return false; }
        }
        public override bool IsSupported
        {
            get { return false; }
        }
        /// <summary>
        /// Always true, with no check of the account that is connected.
        /// </summary>
        public override bool IsSystemAdministrator
        {
            get { return true; }
        }
        public override bool IsUserSupported
        {
            get { return false; }
        }
        public override bool IsWindowsAuthenticationSupported
        {
            get { return false; }
        }
    }
}
