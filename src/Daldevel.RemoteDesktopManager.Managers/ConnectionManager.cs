/*
 * Opens, prepares, saves, sorts and refreshes connection entries for the rest of the application,
 * working mostly through the shared DataSource, ConnectionsCache and other static managers.
 * OpenConnection runs a fixed pipeline: it clones the entry and settles the open mode, then runs
 * the status and recording gates and resolves the entry. It then prepares it (overrides,
 * credentials, alternate host, variables), may open a VPN, calls the type's connector, and finally
 * logs, watches and raises events. OpenConnections drives that pipeline once per entry with a
 * cloned parameter and a pause between entries. SaveConnection picks the target data source,
 * stamps audit fields and pushes the change to open sessions. The refresh methods reload the data
 * source and re-find entries, because reloading replaces the cached objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Daldevel.NativeHelper;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        /// <summary>
        /// Returns null whenever a gate declines, a lookup fails or the user cancels. Otherwise it
        /// returns the connector's result, or on the new-tab-over-notebook path the result filled
        /// in by CheckNewTabOverNotebook. The undockedWindow argument is only handed to
        /// connector.Connect.
        /// </summary>
        public static ConnectionResult OpenConnection(Connection connection, OpenConnectionParameter parameter, IForm undockedWindow = null)
        {
            if (connection == null || parameter == null)
            {
                return null;
            }

            // Every later step, including the host rewrite to localhost and variable expansion,
            // works on the object returned by Clone rather than on the caller's argument.
            connection = connection.Clone(true, true);

            // The mode goes into a local so ResolveOpenConnectionMode can change it by ref.
            // Writing it back lets CreateConnector, ExecuteEntry and Connect all see the resolved
            // mode. It also modifies the caller's parameter object.
            var mode = parameter.Mode;

            if (!ResolveOpenConnectionMode(connection, ref mode))
            {
                return null;
            }

            parameter.Mode = mode;

            if (!ConnectionStatusUIManager.ProcessStatus(connection))
            {
                return null;
            }

            //Need to check this before resolving connection. Session recording mode can be set in a group and modified with the override
            if (SessionRecordingManager.ResolveSessionRecordingMode(connection) == SessionRecordingMode.Required)
            {
                if (!SessionRecordingManager.SupportSessionRecording)
                {
                    UIService.ShowErrorMessage(MsgResources.ThisSessionRequiresSessionRecordingItCannotBeOpenedFromThisApplication);
                    return null;
                }

                // An RDP engine of None defers to the global option. For example, an entry set to
                // None with the global option at MSTSC passes, while any other effective engine is
                // refused here.
                if (connection.ConnectionType == ConnectionType.RDPConfigured
                    && (connection.RDP.EngineMac == RDPEngineMac.None ? OptionManager.Options.EngineMac : connection.RDP.EngineMac) != RDPEngineMac.MSTSC)
                {
                    UIService.ShowErrorMessage(MsgResources.LegacyRDPEngineDoesNotSupportRecording);
                    return null;
                }
            }

            if (OptionManager.Options.ClearFilterOnOpenConnection)
            {
                if (UIService.FrmMain != null)
                {
                    UIService.FrmMain.Filter = string.Empty;
                    UIService.FrmMain.ApplyFilter();

                    if (OptionManager.Options.AutoFocusTabOnItemSelect)
                    {
                        UIService.FrmMain.SelectConnections(connection);
                    }
                }
            }

            FilterManager.AddFilter(FilterManager.Filter);

            // These types are not opened by a connector. They are handed to ActionService, and
            // null is returned even when they run, so a null result does not by itself mean
            // failure.
            if (connection.ConnectionType == ConnectionType.MacroSession
                || connection.ConnectionType == ConnectionType.MetaMacroSession
                || connection.ConnectionType == ConnectionType.Group
                || connection.ConnectionType == ConnectionType.UseDefaultScript)
            {
                ActionService.ExecuteEntry(connection, parameter.Mode);
                return null;
            }

            if (connection.ConnectionType == ConnectionType.ExecuteSQL)
            {
                // An ExecuteSQL entry runs as a macro script against its parent only when it has a
                // parent or is a jump. Otherwise it continues through the normal connector path
                // below.
                if (connection.Parent != null || connection.JumpCommand.IsJump)
                {
                    ActionService.ExecuteMacroScript(connection.Parent, connection, ExecuteMacroScriptMode.Open);
                    return null;
                }
            }

            connection = ResolveConnection(connection);

            // The handler is looked up by both type and subtype. If no handler is registered, the
            // method returns null without any message.
            var type = ConnectionTypeManager.Find(connection.ConnectionType, connection.ConnectionSubType);

            if (type == null)
            {
                return null;
            }

            if (!CheckOpenConnection(connection))
            {
                return null;
            }

            // Credentials and VPN inheritance are applied here, and copy is false because the
            // entry was already cloned. Alternate host resolution is postponed when
            // AlternalteHostVPNBefore is set and is done after the VPN step further down. A null
            // result from Prepare comes from a failed alternate host lookup.
            connection = Prepare(connection, true, !connection.AlternalteHostVPNBefore, true, false, !SkipOverrideCredentials(parameter.Mode), CredentialResolveMode.Default);

            if (connection == null)
            {
                return null;
            }

            ConnectionResult connectionResult;

            // When this returns true, no connector is required, no open-session prompt is shown
            // and no VPN is opened. Connect is also skipped, and the out result is later passed to
            // OpenNewTabOverNotebook.
            var newTabOverNotebook = CheckNewTabOverNotebook(connection, parameter, out connectionResult);

            var connector = type.CreateConnector(connection, parameter.Mode);

            if (connector == null && !newTabOverNotebook)
            {
                return null;
            }

            if (!EventManager.ExecuteOnConnectionInit(connection))
            {
                return null;
            }

            string prompt = null;

            if (!newTabOverNotebook)
            {
                bool cancel;
                // The prompt is asked for before any VPN is opened, and the answer is stored in
                // the connection log entry below.
                prompt = GetMessageOpenSession(connection, out cancel);

                if (cancel)
                {
                    return null;
                }
            }

            VpnResult vpnResult = null;

            // A VPN is considered only outside ForceNewSession and the new-tab path. NeedToOpenVPN
            // receives vpnResult by ref, and OpenVPN then replaces it.
            if (parameter.Mode != OpenConnectionMode.ForceNewSession
                && !newTabOverNotebook
                && NeedToOpenVPN(connection, ref vpnResult))
            {
                LogManager.LogDebug("Call OpenVPN", DebugLevel.Debug);
                vpnResult = VPNManager.OpenVPN(connection);
                LogManager.LogDebug("OpenVPN Returned", DebugLevel.Debug);

                if (vpnResult != null)
                {
                    // Localhost is forced when the VPN result says True explicitly, or when it
                    // says None and the global ForceLocalhostWithDynamicPort option is True.
                    // HostPort is captured before Host is assigned and written back afterwards, so
                    // the entry keeps its port.
                    if (vpnResult.ForceLocalhost == DefaultBoolean.True 
                        || (vpnResult.ForceLocalhost == DefaultBoolean.None && OptionManager.Options.ForceLocalhostWithDynamicPort == DefaultBoolean.True))
                    {
                        var port = connection.HostPort;
                        connection.Host = "localhost";
                        connection.HostPort = port;
                    }
                }

                // The dynamic port variable is resolved only on this VPN path, after any host
                // rewrite.
                connection = VariableManager.ResolveDynamicPortVariable(connection);

                // This is the deferred alternate host resolution that Prepare skipped above. A
                // failure here aborts the open.
                if (connection.AlternalteHostVPNBefore)
                {
                    if (!GetAlternateHost(connection))
                    {
                        return null;
                    }
                }
      
                // When the VPN did not open, the user decides whether to continue without it.
                // OpenVPNConnect, PulseSecureConnect and WireGuard get the communication-session
                // wording instead of the VPN wording.
                if (vpnResult == null || !vpnResult.Opened)
                {
                    LogManager.LogDebug("Unable To Open OpenVPN", DebugLevel.Debug);

                    var message = MsgResources.UnableToOpenVPNContinue;

                    if (connection.VPN.Application == VPNApplication.OpenVPNConnect
                        || connection.VPN.Application == VPNApplication.PulseSecureConnect)
                    {
                        message = MsgResources.UnableToOpenCommunicationSessionContinue;
                    }

                    if (connection.VPN.Application == VPNApplication.OpenVPNConnect || connection.VPN.Application == VPNApplication.WireGuard)
                    {
                        message = MsgResources.UnableToOpenCommunicationSessionContinue;
                    }

                    if (UIService.ShowYesNoQuestionMessage(message) == DialogResult.No)
                    {
                        return null;
                    }
                }
            }

            // Environment variables are applied after the VPN step and before OnBeforeConnect,
            // which can still cancel the open.
            ApplyEnvironmentVariables(connection);

            if (!EventManager.ExecuteOnBeforeConnect(connection))
            {
                return null;
            }

            if (!newTabOverNotebook)
            {
                //Must apply before calling Connect to make sure the Docking Window will be created on right thread
                connector.ApplyOpenConnectionMode(connection, parameter.Mode);

                // Connect may return null. In that case nothing is logged or watched, but the
                // entry is still added to the MRU list and OnAfterConnect still fires.
                connectionResult = connector.Connect(connection, parameter.Mode, undockedWindow);

                if (connectionResult != null)
                {
                    var ip = BusinessResources.ConnectionDefaultMessage_OpenSession;

                    if (connection.IsQuickConnect)
                    {
                        ip += BusinessResources.ConnectionDefaultMessage_OpenSessionQuickConnect;
                    }

                    var connectionLog = new LogConnectionOpenedInfo(connection: connection, datasourceID: DataSourceManager.DataSourceID, repositoryID: connection.RepositoryID, ip: ip, user: connection.HostUserName, sessionID: connectionResult.ID, additionalInformation: "")
                    {
                        Prompt = prompt,
                        OpenConnectionMode = parameter.Mode,
                        SupportClose = SupportClose(connection, connectionResult) != AllowedClosePopup.None,
                    };

                    // The && binds tighter than ||, so the session counts as embedded when
                    // OpenEmbedded is set and the mode is not ForceFullScreen, or whenever the
                    // mode is ForceDocking. For example, OpenEmbedded false with ForceDocking
                    // gives true.
                    connectionLog.IsEmbedded = connection.OpenEmbedded && parameter.Mode != OpenConnectionMode.ForceFullScreen || parameter.Mode == OpenConnectionMode.ForceDocking;

                    if (connection.GoOfflineOnConnect)
                    {
                        LogManager.LogDebug("Go offline on connect", DebugLevel.Debug);
                        OfflineManager.GoOffline(DataSource);
                    }

                    LogManager.LogConnectionOpened(connectionLog);

                    // Only process-based or custom results are tracked by a ConnectionWatcher. The
                    // VPN result is withheld from the watcher when the VPN close mode is AtClose
                    // or the application is NativeConnect.
                    if (connectionResult.Process != null || (connectionResult is CustomConnectionResult))
                    {
                        if (connection.VPN.CloseMode == VPNCloseMode.AtClose ||
                            connection.VPN.Application == VPNApplication.NativeConnect)
                        {
                            vpnResult = null;
                        }

                        OpenedConnectionManager.AddOpenedConnection(new ConnectionWatcher(connectionResult, vpnResult));
                    }
                }
            }

            // Reached on the new-tab path and after a null Connect result alike, so the entry
            // enters the MRU list in both cases.
            MRUConnectionManager.Add(connection);

            if (UIService.FrmMain != null)
            {
                UIService.FrmMain.SetControlStates();
            }

            var result = EventManager.ExecuteOnAfterConnect(connection);

            if (newTabOverNotebook)
            {
                OpenNewTabOverNotebook(parameter, connectionResult);
            }

            if (connectionResult != null)
            {
                // AfterConnect runs last, after the after-connect event and any new-tab handling.
                connectionResult.AfterConnect();
            }

            return connectionResult;
        }

        /// <summary>
        /// Returns only the result of the last entry opened. Earlier results are not kept.
        /// </summary>
        public static ConnectionResult OpenConnections(Connection[] connectionList, OpenConnectionParameter parameter)
        {
            if (connectionList.IsNullOrEmpty())
            {
                return null;
            }

            if (parameter.WarnOnMultipleOpen)
            {
                if (OptionManager.Options.MultiOpenConnectionWarning)
                {
                    // Confirmation is asked for only when the count is strictly above the
                    // threshold. For example, with a threshold of 5, six entries prompt and five
                    // do not.
                    if (connectionList.Length > OptionManager.Options.MultiOpenConnectionWarningCount)
                    {
                        if (!UIService.ShowConfirmationMessage(
                            string.Format(MsgResources.ConfirmOpenMultiSessions,
                                connectionList.Length),
                            false,
                            MessageBoxIcon.Question))
                        {
                            return null;
                        }
                    }
                }
            }

            // MultiExternalWindow is resolved into a new entry list and then opened in Normal
            // mode. A null list from the resolver cancels the whole batch.
            if (parameter.Mode == OpenConnectionMode.MultiExternalWindow)
            {
                var newconnectionList = ResolveMultiExternalWindow(connectionList);

                if (newconnectionList == null)
                {
                    return null;
                }

                parameter.Mode = OpenConnectionMode.Normal;

                connectionList = newconnectionList;
            }

            ConnectionResult result = null;

            foreach (var connection in connectionList)
            {
                // Each entry gets its own clone because OpenConnection writes its resolved mode
                // back into the parameter, which would otherwise carry over to the next entry.
                OpenConnectionParameter p = parameter.Clone();
                result = OpenConnection(connection, p);

                if (connectionList.Length > 1)
                {
                    // The option is in seconds, so a value of 2 gives 2000 ms. The pause happens
                    // after every entry of a multi-entry batch, including the last.
                    var waitInterval = OptionManager.Options.BatchOpenWaitInterval * 1000;

                    if (waitInterval == 0)
                    {
                        waitInterval = 500; //default wait interval if batch open wait interval is set to 0 in option
                    }

                    UIService.Sleep(waitInterval);
                }

                // Pumps pending UI messages between opens so the window stays responsive during a
                // batch.
                global::RemoteDesktopManager.Client.DoEvents(false);
            }

            return result;
        }

        /// <summary>
        /// Each entry is always copied before preparation. An entry whose alternate host lookup
        /// fails is added as null, so the returned array may contain null elements.
        /// </summary>
        public static Connection[] Prepare(Connection[] connectionList, bool applyCredentials, bool applyAlternateHost, bool applyVPN, bool applyOverrideCredentials)
        {
            var list = new List<Connection>();

            foreach (var connection in connectionList)
            {
                var preparedConnection = Prepare(connection, applyCredentials, applyAlternateHost, applyVPN, true, applyOverrideCredentials, CredentialResolveMode.Default);
                list.Add(preparedConnection);
            }

            return list.ToArray();
        }

        /// <summary>
        /// The steps run in a fixed order: optional copy, then inherited VPN settings, then
        /// overrides, then credential resolution for each destination. After that come alternate
        /// host, host, security, gateway and tool preparation, and last variable expansion. Returns
        /// null for a null input or a failed alternate host lookup.
        /// </summary>
        public static Connection Prepare(Connection connection, bool applyCredentials, bool applyAlternate, bool applyVPN, bool copy = true, bool applyOverrideCredentials = true, CredentialResolveMode credentialResolveMode = CredentialResolveMode.Default)
        {
            if (connection == null)
            {
                return null;
            }

            if (copy)
            {
                connection = connection.Copy(null);
            }

            if (applyVPN)
            {
                if (connection.VPN.Mode == VPNMode.Inherited)
                {
                    VPNManager.ApplyInheritedVPN(connection);
                }
            }

            // Overrides are applied before any credentials are resolved below.
            ConnectionOverrideManager.ApplyOverride(connection, OverrideMode.All, applyOverrideCredentials);

            if (applyCredentials)
            {
                CredentialTypeManager.PrepareCredentials(connection, connection.CredentialConnectionID, CredentialRepositoryDestination.Default, null, credentialResolveMode);

                // VPN credentials are not resolved for the NativeConnect or OpenVPNConnect VPN
                // applications.
                if (connection.VPN.Application != VPNApplication.NativeConnect)
                {
                    if (connection.VPN.Application != VPNApplication.OpenVPNConnect)
                    {
                        CredentialTypeManager.PrepareCredentials(connection, connection.VPN.VPNCredentialConnectionID, CredentialRepositoryDestination.VPN, connection.VPN.PrivateVaultSearchString, CredentialResolveMode.Default);
                    }
                }

                CredentialTypeManager.PrepareCredentials(connection, connection.RDP.GatewayCredentialConnectionID, CredentialRepositoryDestination.Gateway, connection.RDP.GatewayPrivateVaultSearchString, CredentialResolveMode.Default);
                CredentialTypeManager.PrepareCredentials(connection, connection.DataEntry.CredentialConnectionID, CredentialRepositoryDestination.DataEntry, null, CredentialResolveMode.Default);
                CredentialTypeManager.PrepareCredentials(connection, connection.DataEntry.SendKeyCredentialConnectionID, CredentialRepositoryDestination.SendKey, null, CredentialResolveMode.Default);
                CredentialTypeManager.PrepareCredentials(connection, connection.Putty.ProxyCredentialConnectionID, CredentialRepositoryDestination.Proxy, null, CredentialResolveMode.Default);
            }

            if (applyAlternate)
            {
                if (!GetAlternateHost(connection))
                {
                    return null;
                }
            }

            PrepareHost(connection);
            PrepareSecurity(connection);
            PrepareGateway(connection);
            PrepareTools(connection);

            // The after-connection typing macro is saved before ApplyVariables and put back on the
            // object it returns, so the macro keeps its value as it was before expansion.
            var afterConnectionTypingMacro = connection.Events.AfterConnectionTypingMacro;
            var preparedConnection = VariableManager.ApplyVariables(false, false, connection, 0);
            preparedConnection.Events.AfterConnectionTypingMacro = afterConnectionTypingMacro;

            return preparedConnection;
        }

        /// <summary>
        /// A null connection is ignored. The Current destination switches to the private data
        /// source only when it is the current one, and Private always switches to it; any other
        /// destination keeps the data source passed in.
        /// </summary>
        public static void SaveConnection(BaseConnectionDataSource connectionDataSource, Connection connection, Connection original = null, ConnectionDataSourceDestination destination = ConnectionDataSourceDestination.Current, bool refreshTreeWhenOffline = true)
        {
            if (connection == null)
            {
                return;
            }

            switch (destination)
            {
                case ConnectionDataSourceDestination.Current:
                {
                    if (PrivateConnectionManager.IsCurrent)
                    {
                        connectionDataSource = PrivateConnectionManager.PrivateDataSource;
                    }

                    break;
                }
                case ConnectionDataSourceDestination.Private:
                {
                    connectionDataSource = PrivateConnectionManager.PrivateDataSource;
                    break;
                }
            }

            // Offline saves return before the expiry check and audit stamping.
            if (OfflineManager.IsOffline)
            {
                SaveOffline(connectionDataSource, connection, refreshTreeWhenOffline);
                return;
            }

            if (connectionDataSource.IsExpired)
            {
                UIService.ShowExpiredSubscriptionMessage();
                return;
            }

            // With an empty CreatedBy, the entry is stamped as created only if it is not already
            // found by ID. A found entry with an empty CreatedBy gets no stamp at all. Otherwise
            // the update fields are set. Both timestamps are in UTC.
            if (string.IsNullOrEmpty(connection.CreatedBy))
            {
                if (FindConnection(connection.ID) == null)
                {
                    connection.CreatedBy = SecurityManager.CurrentWindowsUserName;
                    connection.CreationDateTime = DateTime.UtcNow;
                }
            }
            else
            {
                connection.UpdatedBy = SecurityManager.CurrentWindowsUserName;
                connection.UpdateDateTime = DateTime.UtcNow;
            }

            // Policies are applied first, then change handling and embedded data saving. After
            // that, sessions already open are updated, and the refresh runs last.
            ApplyPolicies(connection, original, connectionDataSource);

            ManageConnectionChanged(connection, original, connectionDataSource);

            var result = SaveEmbeddedData(connection, connection.EmbeddedDataInfo, connectionDataSource);

            OpenedConnectionManager.UpdateConnectionInfo(connection);

            RefreshAfterSave();
        }

        /// <summary>
        /// Global defaults and fixed values are applied first, and then type-specific values are
        /// set on top of them.
        /// </summary>
        public static void SetDefaultOptions(Connection connection, ConnectionType type)
        {
            if (connection == null)
            {
                return;
            }

            connection.Ftp.Application = OptionManager.Options.DefaultFtpApplication;
            connection.LogMeIn.WebBrowserApplication = OptionManager.Options.DefaultLogMeInApplication;
            connection.VNC.VNCType = OptionManager.Options.DefaultVNCApplication;
            connection.WebBrowserApplication = OptionManager.Options.DefaultWebBrowserApplication;

            connection.OpenEmbedded = OptionManager.Options.DefaultOpenEmbedded;
            connection.UsesSerialPorts = false;
            connection.RDP.RedirectDirectX = false;
            connection.RDP.NetworkLevelAuthentication = true;
            connection.RDP.VideoPlaybackMode = RDPVideoPlaybackMode.UsePolicyOverride;
            connection.VNC.VNCEmbeddedType = VNCEmbeddedType.Automatic;

            // These types, and AzureBastion below, default to an external display mode.
            if (type == ConnectionType.Citrix || type == ConnectionType.VMWareHorizonClient || type == ConnectionType.RDPConfigured)
            {
                connection.DisplayMode = ConnectionDisplayMode.External;
            }

            if (type == ConnectionType.AzureBastion)
            {
                connection.SubMode = 2;
                connection.DisplayMode = ConnectionDisplayMode.External;
            }

            connection.DesktopComposition = false;

            if (type == ConnectionType.RestApi)
            {
                connection.Tools.IntelAMTIsSupported = true;
            }
        }

        /// <summary>
        /// The comparison order is as follows. Reference-equal entries and entries with the same ID
        /// and group compare as equal. Grouped entries sort before ungrouped ones, and groups
        /// compare by name, ignoring case. Higher SortPriority sorts first, and after that the
        /// entries compare by name.
        /// </summary>
        public static int SortConnection(Connection x, Connection y)
        {
            if (x == y)
            {
                return 0;
            }

            // If x is null and y is not null, y
            // is greater. 
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }

                return -1;
            }

            // If x is not null... 
            //
            if (y == null)
            // ...and y is null, x is greater.
            {
                return 1;
            }

            if (x.ID == y.ID)
            {
                if (x.GroupMain == y.GroupMain)
                {
                    return 0;
                }
            }

            // An entry with a non-empty GroupMain sorts before one at the root, whichever argument
            // it is.
            if (!string.IsNullOrEmpty(x.GroupMain))
            {
                if (string.IsNullOrEmpty(y.GroupMain))
                {
                    return -1;
                }
            }

            if (!string.IsNullOrEmpty(y.GroupMain))
            {
                if (string.IsNullOrEmpty(x.GroupMain))
                {
                    return 1;
                }
            }

            int result = string.Compare(StringUtils.NullToEmpty(x.GroupMain), StringUtils.NullToEmpty(y.GroupMain), StringComparison.CurrentCultureIgnoreCase);

            if (result != 0)
            {
                return result;
            }

            if (x.SortPriority != y.SortPriority)
            {
                // The operands are reversed to sort in descending order. For example, priorities 5
                // and 1 put the entry with 5 first.
                return y.SortPriority.CompareTo(x.SortPriority);
            }

            // Under UseDefaultSort the culture name comparison is returned directly, so the
            // ConnectionType tie-break below applies only after the alphanumeric comparison.
            if (OptionManager.Options.UseDefaultSort)
            {
                return string.Compare(StringUtils.NullToEmpty(x.NameFormatted), StringUtils.NullToEmpty(y.NameFormatted), StringComparison.CurrentCultureIgnoreCase);
            }
            else
            {
                result = AlphaNumericComparator.Compare(StringUtils.NullToEmpty(x.NameFormatted), StringUtils.NullToEmpty(y.NameFormatted));
            }
            
            if (result == 0)
            {
                return ((int)x.ConnectionType).CompareTo((int)y.ConnectionType);
            }

            return result;
        }

        /// <summary>
        /// An empty path does nothing. EmbeddedDoc entries store the file bytes and name on the
        /// entry itself and are saved. Other entries save the file through SaveEmbeddedData.
        /// </summary>
        public static void UpdateDocument(Connection connection, string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return;
            }

            if (connection.Document.DocumentType == DocumentConnectionType.EmbeddedDoc)
            {
                connection.Document.Data = FileUtils.ReadAllBytes(path);
                connection.Document.Filename = Path.GetFileName(path);
                LogManager.LogDocumentUpdated(connection);
                SaveConnection(DataSourceManager.DataSource, connection);
            }
            else
            {
                var embeddedDataInfo = new EmbeddedDataInfo(path: path, dataID: string.Empty);
               
                if (SaveEmbeddedData(connection, embeddedDataInfo, DataSourceManager.DataSource))
                {
                    if (connection.ConnectionType == ConnectionType.File)
                    {
                        var fileName = Path.GetFileName(path);

                        // For File entries, no save happens when the stored name already matches
                        // the file name or the full path.
                        if(connection.Document.Filename == fileName || connection.Document.Filename == path)
                            return;

                        // EmbeddedId mode stores the full path, and the other modes store only the
                        // file name.
                        connection.Document.Filename = connection.Document.DocumentDataMode == DocumentDataMode.EmbeddedId ? path : fileName;
                        LogManager.LogDocumentUpdated(connection);
                        SaveConnection(DataSourceManager.DataSource, connection);
                    }
                }
            }
        }

        /// <summary>
        /// In the log-off state, only the cache is reset and success is reported. Otherwise the
        /// data source is loaded, migrated against the root connection when there is one, and
        /// reloaded if the migration reports a change.
        /// </summary>
        public static bool RefreshConnections()
        {
            if (IsInLogOffState)
            {
                ResetCache(true);
                return true;
            }

            var result = LoadConnections(DataSource);

           
            if (RootConnectionManager.HasRootConnection)
            {
                if (MigrationConnectionManager.MigrateDataSource(DataSourceManager.DataSource, RootConnectionManager.RootConnection, Connections))
                {
                    result = LoadConnections(DataSource);
                }
            }

            if (result)
            {
                // Images are loaded only after a successful load, including images for private
                // entries once those are loaded.
                ImageManager.LoadConnectionImages(rdmConnectionList.GetConnections());

                if (PrivateConnectionManager.IsLoaded)
                {
                    ImageManager.LoadConnectionImagesAddHoc(PrivateConnectionManager.Connections);
                }
            }

            RefreshDatasourceID();


            if (IsReady)
            {
                if (DataSource != null)
                {
                    // reportedDataSourceID makes the analytics event fire once per change of data
                    // source ID, not on every refresh.
                    if (DataSource.ID != reportedDataSourceID)
                    {
                        reportedDataSourceID = DataSource.ID;

                        AnalyticsManager.AddDataSourceEvent(DataSource.GetEventInfo(ItemCount));
                    }
                }
            }


            // Reports success during offline syncing even when the load itself returned false.
            return result || OfflineManager.IsSyncingChanges;
        }

        /// <summary>
        /// A null entry triggers a full refresh. For a child entry, the parent is refreshed and the
        /// child is found again by ID and group.
        /// </summary>
        public static RefreshConnectionResult RefreshConnections(Connection connection)
        {
            if (connection == null)
            {
                return new RefreshConnectionResult(RefreshConnections());
            }

            if (connection.Parent != null)
            {
                return new RefreshConnectionResult(RefreshConnections(new Connection[] { connection.Parent }).HasRefreshed, FindConnection(connection.ID, connection.GroupMain));
            }

            return RefreshConnections(new Connection[] { connection });            
        }

        /// <summary>
        /// After the reload each entry is found again by ID and group, because the cached objects
        /// are replaced. Virtual groups are kept as passed, and entries no longer found are dropped
        /// from the result.
        /// </summary>
        public static RefreshConnectionResult RefreshConnections(Connection[] connectionList)
        {
            var result = RefreshConnections();
            var list = new List<Connection>();

            foreach (var connection in connectionList)
            {
                if (connection.ConnectionType == ConnectionType.Group)
                {
                    if (connection.GroupDetails.IsVirtual)
                    {
                        list.Add(connection);
                        continue;
                    }
                }

                var conn = FindConnection(connection.ID, connection.GroupMain);

                if (conn != null)
                {
                    list.Add(conn);
                }
            }

            return new RefreshConnectionResult(result, list.ToArray());
        }

        public static void RefreshCounts()
        {
            RefreshDataSourceCounts();
        }

        /// <summary>
        /// The cache is reset and the settings are saved before the data source restores the
        /// entries.
        /// </summary>
        public static void RestoreConnections(Connection[] newConnections)
        {
            ResetCache(true);

            SaveRestoredDataSourceSettings(DataSource, newConnections);

            DataSource.RestoreConnections(newConnections);
        }

        public static void SaveDataSourceSettings(DataSourceSettings newDataSourceSettings)
        {
            DataSource.SaveDataSourceSettings(newDataSourceSettings);
            RefreshDataSourceSettings();
        }

        public static void RefreshDatasourceID()
        {
            // Stamps each cached entry with the current data source ID.
            foreach (var connection in ConnectionsCache)
            {
                connection.DataSourceID = DataSource.ID;
            }
        }

        public static void ResetCache()
        {
            // Clears loadedDataSourceID along with the data source, group and role caches.
            loadedDataSourceID = null;
            DataSource.ResetConnectionCache();
            GroupInfoManager.ResetCache();
            RoleManager.ResetCache();
        }

        public static void RefreshDataSourceSettings()
        {
            // Settings are reloaded from a reset cache, and policies are processed only after the
            // fresh settings are loaded.
            ResetDataSourceCache(DataSource);

            LoadDataSourceSettings(DataSource);

            DataSourceManager.ProcesDataSourceSettingsPolicies();
        }

        #region Aspect Manager Interface

        /// <summary>
        /// Lines that are blank after trimming are skipped, but kept lines are returned untrimmed.
        /// A single remaining line is returned. Zero lines give null, and so do two or more.
        /// </summary>
        public static string SelectSerial(string connectionName, string serials)
        {
            var serialArray = serials.SplitLines();
            var headerNotEmptyList = new List<string>();
            foreach (var serial in serialArray)
            {
                if (!String.IsNullOrEmpty(serial.Trim()))
                    headerNotEmptyList.Add(serial);
            }
            if (headerNotEmptyList.Count == 0)
                return null;
            else if (headerNotEmptyList.Count == 1)
                return headerNotEmptyList[0];

            return null;

        }

        #endregion
    }
}
