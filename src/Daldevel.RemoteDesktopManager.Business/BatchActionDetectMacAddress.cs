/*
 * Looks up the MAC address of a connection's host and stores it in the connection's meta
 * information, saving within a data-source batch. A missing address gives a Warning result with a
 * message rather than a Failure.
 */
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class BatchActionDetectMacAddress : BaseBatchAction
    {
        public BatchActionDetectMacAddress()
        {
            SmallImage = Managers.ImageResources.BatchActionDetectMacAddressesSmall;
            LargeImage = Managers.ImageResources.BatchActionDetectMacAddressesLarge;
        }

        public override string Name
        {
            get { return Properties.UIResources.mnuDetectMacAddresses; }
        }

        public override bool CanExecute(Connection connection, BatchActionParameter batchActionParameter)
        {
            // Offered for every connection type, unlike the web-only actions.
            return true;
        }

        public override BatchActionResult Execute(Connection connection, BatchActionParameter batchActionParameter)
        {
            BatchActionResult result = new BatchActionResult();
            result.ConnectionId = connection.ID;
            result.Status = BatchActionResultStatus.Failure;

            ConnectionManager.DataSource.BeginBatch();

            try
            {
                // The host name is extracted from the connection and passed to
                // PingManager.GetMACAddress; a null or empty reply falls to the Warning branch
                // below.
                string macAddress = PingManager.GetMACAddress(ConnectionManager.ExtractHostName(connection, true));

                if (!string.IsNullOrEmpty(macAddress))
                {
                    // The connection is saved only when an address was found, so an existing MAC
                    // value is kept when detection fails.
                    connection.MetaInformation.MAC = macAddress;
                    ConnectionManager.SaveConnection(ConnectionManager.DataSource, connection);
                    result.Status = BatchActionResultStatus.Success;
                }
                else
                {
                    result.Message = MsgResources.MacAddressCouldNotBeDetected;
                    result.Status = BatchActionResultStatus.Warning;
                }
            }
            finally
            {
                ConnectionManager.DataSource.EndBatch();
            }
            ((IConnectionSource)UIService.FrmMain).RefreshView(false);
            return result;
        }
    }
}
