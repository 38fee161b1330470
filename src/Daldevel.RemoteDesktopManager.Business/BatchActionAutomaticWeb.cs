/*
 * Fills in autofill settings for web connections without loading the page. Execute writes fixed
 * user name and password control IDs into connection.Web, saves the connection inside a
 * data-source batch and then refreshes the main view.
 */
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class BatchActionAutomaticWeb : BaseBatchAction
    {
        public BatchActionAutomaticWeb()
        {
            SmallImage = Managers.ImageResources.BatchActionAutomaticAutofillWebSmall;
            LargeImage = Managers.ImageResources.BatchActionAutomaticAutofillWebLarge;
        }

        public override BatchActionCategory Category
        {
            get { return BatchActionCategory.Web; }
        }

        public override string Name
        {
            get { return UIResources.mnuAutomaticAutofillWeb; }
        }

        public override bool CanExecute(Connection connection, BatchActionParameter batchActionParameter)
        {
            return connection.ConnectionType == ConnectionType.Web;
        }

        public override BatchActionResult Execute(Connection connection, BatchActionParameter batchActionParameter)
        {
            BatchActionResult result = new BatchActionResult();
            result.ConnectionId = connection.ID;
            result.Status = BatchActionResultStatus.Failure;

            // Closed in the finally block even if the save fails.
            ConnectionService.DataSource.BeginBatch();

            try
            {
                // Each value holds two common field names joined by a comma, and any IDs already
                // stored are overwritten.
                connection.Web.UserNameControlId = "userName,username";
                connection.Web.PasswordControlId = "password,passwd";
                ConnectionService.SaveConnection(ConnectionService.DataSource, connection);

                // Reached only after the save returns; if the save throws, the exception leaves
                // through the finally block and no result is returned.
                result.Status = BatchActionResultStatus.Success;
            }
            finally
            {
                ConnectionService.DataSource.EndBatch();
            }                

            ((IConnectionSource)UIService.FrmMain).RefreshView(false);

            return result;
        }
    }
}
