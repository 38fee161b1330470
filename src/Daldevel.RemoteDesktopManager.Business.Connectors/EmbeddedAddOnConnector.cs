/*
 * Decides how an add-on session is opened, judging by the concrete type of the add-on handed to
 * the constructor. Connect sends NoMachine and SecureCRT add-ons to a plain AddOnConnector and
 * leaves every other add-on to the inherited embedded flow. CreateFrame chooses the embedded view
 * for the add-on: Azure Storage Explorer, Windows Explorer or VMware VMRC each get their own
 * controller, and anything else gets null. The held add-on is the only state, and both methods
 * branch on it.
 */
namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    using Results;
    using Managers;
    using global::RemoteDesktopManager.AddOn;

    [ConnectorForConnectionTypeDescriptor(typeof(AddOnConnectionTypeDescriptor), true)]
    public class EmbeddedAddOnConnector : EmbeddedConnector
    {
        /// <summary>
        /// Set once in the constructor and only read afterwards; both overrides test its runtime
        /// type.
        /// </summary>
        private readonly ISessionAddOn _sessionAddOn;

        #region Constructors

        public EmbeddedAddOnConnector(ISessionAddOn sessionAddOn)
        {
            this._sessionAddOn = sessionAddOn;
        }

        #endregion

        #region Connectors Method

        public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
        {
            // These two add-on types skip the embedded path entirely.
            if (this._sessionAddOn is global::RemoteDesktopManager.AddOn.NoMachineAddOn || this._sessionAddOn is global::RemoteDesktopManager.AddOn.SecureCRTAddOn)
            {
                // A new AddOnConnector wraps the same add-on instance, and its result is returned
                // unchanged.
                AddOnConnector connector = new AddOnConnector(this._sessionAddOn);
                return connector.Connect(connection, openConnectionMode);
            }

            // Every other add-on type goes through the base embedded connector.
            return base.Connect(connection, openConnectionMode);

        }

        protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
        {
            if (this._sessionAddOn is global::RemoteDesktopManager.AddOn.AzureStorageExplorerAddOn)
            {
                global::RemoteDesktopManager.AddOn.AzureStorageExplorerAddOn addon = this._sessionAddOn as global::RemoteDesktopManager.AddOn.AzureStorageExplorerAddOn;

                if (addon != null)
                {
                    return new EmbeddedAzureStorageExplorerViewController(result);
                }
            }
            else if (this._sessionAddOn is global::RemoteDesktopManager.AddOn.WindowsExplorerAddOn)
            {
                global::RemoteDesktopManager.AddOn.WindowsExplorerAddOn addon = this._sessionAddOn as global::RemoteDesktopManager.AddOn.WindowsExplorerAddOn;

                if (addon != null)
                {
                    return new EmbeddedFileExplorerViewController(result);
                }
            }
            else if (this._sessionAddOn is global::RemoteDesktopManager.AddOn.VMwareVmrcAddOn)
            {
                global::RemoteDesktopManager.AddOn.VMwareVmrcAddOn addon = this._sessionAddOn as global::RemoteDesktopManager.AddOn.VMwareVmrcAddOn;

                if (addon != null)
                {
                    return new EmbeddedVMRCViewController(result);
                }
            }

            // Reached for any add-on other than the three listed types, so callers must handle a
            // null view.
            return null;
        }

        #endregion
    }
}
