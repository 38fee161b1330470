namespace Daldevel.RemoteDesktopManager.Services
{
    using System;
    using Daldevel.RemoteDesktopManager.Managers;

    public partial class UIService
    {
        /// <summary>
        /// Opens the vault of the data source: the data source becomes the current one if it isn't, its entries of that
        /// vault are read and shown.
        /// </summary>
        public void BeginDataSourceChange(Guid repositoryId, Guid dataSourceId)
        {
            var dataSource = DataSourceManager.FindDataSource(dataSourceId);
            if (dataSource == null)
            {
                return;
            }

            DataSourceManager.DataSource = dataSource;

            if (RepositoryManager.ChangeRepository(repositoryId))
            {
                ConnectionManager.RefreshConnections();
                RefreshView();
            }
        }
    }
}
