/*
 * Exposes connection override operations as a service by forwarding every call and property to
 * ConnectionOverrideManager, so the overrides, the enabled flags and the saver string all live in
 * the manager and this class keeps no fields of its own. Callers pass a connection plus an
 * OverrideMode to choose which override set is read, applied or edited.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ConnectionOverrideService : IConnectionOverrideService
    {
        #region Properties

        public bool ConnectionLocalOverrideEnabled => ConnectionOverrideManager.ConnectionLocalOverrideEnabled;
        public bool ConnectionUserOverrideEnabled => ConnectionOverrideManager.ConnectionUserOverrideEnabled; 
        /// <summary>
        /// Both the getter and the setter go straight to the manager, so a value assigned here is
        /// what the next get reads back from the manager.
        /// </summary>
        public string ConnectionUserOverridesSaverString { get => ConnectionOverrideManager.ConnectionUserOverridesSaverString; set => ConnectionOverrideManager.ConnectionUserOverridesSaverString = value; }
        public string ServiceName => "ConnectionOverride";

        #endregion
        #region Methods

        public void AddConnectionOverride(Connection connection, BaseConnectionOverride connectionOverride, OverrideMode overrideMode) => ConnectionOverrideManager.AddConnectionOverride(connection, connectionOverride, overrideMode);
        public void ApplyOverride(Connection connection, OverrideMode mode, bool applyCredentials = true) => ConnectionOverrideManager.ApplyOverride(connection, mode, applyCredentials);
        /// <summary>
        /// Answers true for every connection and mode without asking the manager.
        /// </summary>
        public bool CanEditCredentialsOverride(Connection connection, OverrideMode mode) => true;
        public void EditConnectionOverride(Connection currentConnection, OverrideMode overrideMode) => ConnectionOverrideManager.EditConnectionOverride(currentConnection, overrideMode);
        public BaseConnectionOverride GetConnectionOverride(Connection connection, OverrideMode mode) => ConnectionOverrideManager.GetConnectionOverride(connection, mode);
        public ConnectionSettingOverrideMode GetOverrideMode(Connection connection) => ConnectionOverrideManager.GetOverrideMode(connection);
        /// <summary>
        /// Both override checks default to OverrideMode.Hybrid when no mode is given.
        /// </summary>
        public bool HasCredentialsOverride(Connection connection, OverrideMode mode = OverrideMode.Hybrid) => ConnectionOverrideManager.HasCredentialsOverride(connection, mode);
        public bool HasOverride(Connection connection, OverrideMode mode = OverrideMode.Hybrid) => ConnectionOverrideManager.HasOverride(connection, mode);
        #endregion
    }
}
