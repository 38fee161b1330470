/*
 * Builds the SQLite part of the data source information report. It pulls the database path from
 * the parent SQLite connection data source and writes one header and a single properties table
 * into the shared StringBuilder through DataSourceInformationManager.
 */
using System.IO;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources.SQLite
{
    public class SQLiteInformationSubDataSource : InformationSubDataSource
	{
        public SQLiteInformationSubDataSource()
		{
		}

        protected override bool ShowSessions
        {
            get { return false; }
        }

        protected override bool ShowGeneral
        {
                get { return false; }
        }

        protected override void AddDetails(StringBuilder sb, OfflineMode offlineMode, string offlineFilePath, string department)
        {
            // When the parent is not a SQLite connection data source, nothing is written at all:
            // no header and no table.
            var sqLiteSource = Parent as SQLiteConnectionDataSource;
            if (sqLiteSource == null)
            {
                return;
            }

            // The version cell starts as "v" plus Version and gains the database file size only
            // when one can be read.
            string versionString = "v" + this.Version;

            var dest = sqLiteSource.DatabasePathExpanded;

            var dbSize = FileUtils.GetFileSize(dest);
            // A size of -1 means the size could not be read, and the version text then stays
            // without a size suffix.
            if (dbSize != -1)
            {
                versionString = versionString + " - " + Daldevel.RemoteDesktopManager.Managers.FormatManager.FormatFileSize(dbSize);
            }

            DataSourceInformationManager.AddHeader(sb, UIResources.mnuMyDataSourceInfo, UIResources.sh_SQLite);
            DataSourceInformationManager.BeginTable(sb, null, UIResources.gbProperties, UIResources.lbl_VALUE);

            DataSourceInformationManager.AddRow(sb, UIResources.lblDatabase, Path.GetFileName(dest),
                versionString, dest);
            DataSourceInformationManager.AddRow(sb, UIResources.gbDataSourceType,
                LocalizationManager.GetEnumText(DataSourceManager.DataSource.DataSourceType));
            DataSourceInformationManager.AddRow(sb, UIResources.lblRequiresPassword, sqLiteSource.RequiresPassword);

            // Backup counts as configured for any backup connection type other than None.
            DataSourceInformationManager.AddRow(sb, UIResources.lblBackupConfigured, DataSourceManager.DataSource.BackupConnectionType != BackupConnectionType.None);
            DataSourceInformationManager.EndTable(sb);
        }
    }
}
