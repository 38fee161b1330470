/*
 * Opens a Hyper-V virtual machines dashboard as an embedded view. It is registered for the Hyper-V
 * console descriptor with both the false and the true flag. CreateFrame prepares the connection's
 * credentials and then builds the view controller.
 */
namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    using Results;
    using Managers;
    using Business;

    [ConnectorForConnectionTypeDescriptor(typeof(HyperVConsoleConnectionTypeDescriptor), false)]
    [ConnectorForConnectionTypeDescriptor(typeof(HyperVConsoleConnectionTypeDescriptor), true)]
    public class EmbeddedHyperVDashboardConnector : EmbeddedConnector
	{
        #region Constructors

        public EmbeddedHyperVDashboardConnector()
            : base()
		{
		}

		#endregion


		#region Connectors Method


		protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
		{
            // Without a connection there is nothing to show, so no frame is created.
            if (result.Connection == null)
	            return null;

	        if (result.Connection != null)
	        {
	            // A HyperV connection that has a user name prompts for credentials through the
	            // authentication context; any other case uses the default credential preparation.
	            if (result.ConnectionType == ConnectionType.HyperV && !string.IsNullOrEmpty(result.Connection.HyperV.UserName))
	            {
	                SessionToolManager.PrepareCredentials(result.Connection, ToolCredentialSource.PromptForAuthentifyContext);
	            }
	            else
	            {
	                SessionToolManager.PrepareCredentials(result.Connection);
	            }
	        }

            // The controller receives the connection and also keeps the whole result through
            // ConnectionResult.
            return new EmbeddedHyperVVirtualMachinesViewController(result.Connection) {ConnectionResult = result};
        }

        #endregion
    }
}
