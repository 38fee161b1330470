/*
 * Provides static operations over the shared in-memory list rdmConnectionList. They filter the
 * list by type, build new connection instances from types, templates or descriptors, add and
 * delete entries against a data source, and derive credentials, host, URL and serial values from
 * one connection. Adding and deleting check offline mode first; in that mode changes go to
 * OfflineManager and the in-memory list. Only when online do they check readiness and the chosen
 * data source, which private mode can swap for the private data source. The Can* predicates read
 * open state from OpenedConnectionManager, and the Extract* methods share one pattern: null check,
 * optional ApplyCredentialEntry, then a ConnectionTypeManager lookup.
 */
using Daldevel.RemoteDesktopManager.Business;
using RemoteDesktopManager.AddOn;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        /// <summary>
        /// Returns the VMware and PowerShell entries from the shared list. Any exception while
        /// enumerating is logged through LogManager.LogDebug and turned into an empty array, so
        /// callers get an array in both cases.
        /// </summary>
        public static Connection[] SessionTools
        {
            get
            {
                try
                {
                    return rdmConnectionList.Items.Where(c => c.ConnectionType == ConnectionType.VMware || c.ConnectionType == ConnectionType.PowerShell).ToArray();
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex, false);
                    return new Connection[0];
                }
            }
        }

        public static int SubConnectionCount
        {
            // Backed by the subConnectionCount field; the private setter means only
            // ConnectionManager's own members can change the count.
            get => subConnectionCount;
            private set => subConnectionCount = value;
        }

        /// <summary>
        /// Unlike SessionTools there is no exception handling here, so a failure while enumerating
        /// the list reaches the caller.
        /// </summary>
        public static Connection[] VPNs => rdmConnectionList.Items.Where(c => c.ConnectionType == ConnectionType.VPN).ToArray();

        /// <summary>
        /// Adds a new entry or replaces one with the same ID. In private mode a non-template entry
        /// is redirected to the private data source before anything else, so both the offline and
        /// online branches save there.
        /// </summary>
        public static void AddConnection(BaseConnectionDataSource connectionDataSource, Connection connection, bool isSharedTemplate)
        {
            if (PrivateConnectionManager.IsCurrent)
            {
                if (!isSharedTemplate)
                {
                    connectionDataSource = PrivateConnectionManager.PrivateDataSource;
                }
            }

            // The offline branch stamps the creator and UTC time, marks the entry with
            // OfflineAction.Add, and returns before the online path whether or not offline editing
            // is allowed; without AllowOfflineEdit nothing changes.
            if (OfflineManager.IsOffline)
            {
                //cant save in connected mode while offline
                if (OfflineManager.AllowOfflineEdit)
                {
                    connection.CreatedBy = SecurityManager.CurrentWindowsUserName;
                    connection.CreationDateTime = DateTime.UtcNow;

                    connection.OfflineAction = OfflineAction.Add;

                    // Private non-template entries go straight to SaveConnection against the
                    // private data source; everything else is queued in OfflineManager and added
                    // to the visible list so it shows up before syncing.
                    if (PrivateConnectionManager.IsCurrent && !isSharedTemplate)
                    {
                        SaveConnection(connection, null, connectionDataSource);
                    }
                    else
                    {
                        OfflineManager.AddOrUpdate(connection, connectionDataSource);
                        rdmConnectionList.AddConnection(connection);
                    }
                    ((IConnectionSource)UIService.FrmMain).RefreshView(false);
                }
                return;
            }

            // The online path needs the manager to be ready; otherwise the call silently does
            // nothing.
            if (!IsReady)
                return;

            if (OfflineManager.IsOffline) return;


            // With an expired data source the subscription message is shown and the method stops
            // before the entry or the list is touched.
            if (DataSource.IsExpired)
            {
                bool dummy = UIService.ShowExpiredSubscriptionMessage();
                return;
            }

            // An entry already holding this ID is removed from the list and disposed first, so
            // re-adding an edited entry does not leave two list items with one ID.
            var findConnection = FindConnection(connection.ID, null);
            if (findConnection != null)
            {
                rdmConnectionList.RemoveConnection(findConnection);
                findConnection.Dispose();
            }

            // The template flag and creator stamp are set before saving so they are stored with
            // the entry.
            connection.SharedTemplate = isSharedTemplate;
            connection.CreatedBy = SecurityManager.CurrentWindowsUserName;
            connection.CreationDateTime = DateTime.UtcNow;

            //If not in Private Mode add to connection list for user to se change take effect right away
            if (!PrivateConnectionManager.IsCurrent)
            {
                // Shared templates are kept out of the visible list but are still merged into the
                // offline cache.
                if(!isSharedTemplate)
                    rdmConnectionList.AddConnection(connection);
                OfflineManager.Merge(connection, null);  //to see the change while offline (mark as manual)
            }

            // Saving happens on every online path that gets this far, private or not, template or
            // not.
            SaveConnection(connection, null, connectionDataSource);

            // Embedded data info is updated after the save, against the same data source the entry
            // was saved to.
            var dummy2 = UpdateEmbeddedDataInfo(connection, connection.EmbeddedDataInfo, connectionDataSource);
        }



        /// <summary>
        /// Null on either side gives false, even when both are null. The same reference is equal;
        /// otherwise DataSourceID and ID must both match. Example: same ID and data source, each
        /// with exactly one group, gives true without looking at GroupMain; if either lists two
        /// groups, their GroupMain values must also match.
        /// </summary>
        public static bool AreEquals(Connection c1, Connection c2)
        {
            if (c1 == null) return false;
            if (c2 == null) return false;

            if (c1 == c2) return true;
            if (c1.DataSourceID != c2.DataSourceID) return false;
            if (c1.ID != c2.ID) return false;
            if (c1.Groups.Length == 1 && c2.Groups.Length == 1) return true;

            if (c1.GroupMain != c2.GroupMain) return false;



            return true;
        }

        public static bool CanCloseConnection(Connection connection)
        {
            // Wraps the single connection so the array overload makes the decision.
            return CanCloseConnection(new[] { connection });
        }

        /// <summary>
        /// Only the first element is considered. Example: [closed RDP, opened RDP] gives false,
        /// because the first entry is not open and is not a DomainControllerSelector.
        /// </summary>
        public static bool CanCloseConnection(Connection[] currentConnections)
        {
            if (currentConnections == null || currentConnections.Length < 1)
                return false;

            // An entry that is not open can still be closed only when it is of type
            // DomainControllerSelector.
            if (!OpenedConnectionManager.IsOpened(currentConnections[0]))
                return currentConnections[0].ConnectionType == ConnectionType.DomainControllerSelector;

            return true;
        }

        /// <summary>
        /// Unlike CanCloseConnection, this checks every element and returns true as soon as any one
        /// of them is open.
        /// </summary>
        public static bool CanCloseConnections(Connection[] currentConnections)
        {
            if (currentConnections == null || currentConnections.Length < 1)
                return false;

            foreach (var connection in currentConnections)
            {
                if (OpenedConnectionManager.IsOpened(connection))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Requires edit permission from SecurityManager, a text add-on, and EditOnOpen set in the
        /// add-on's XML properties, which are parsed anew on each call.
        /// </summary>
        public static bool CanEditOnOpen(Connection connection)
        {
            if (connection == null) return false;

            if (!SecurityManager.EnableEdit(connection))
                return false;

            return TextAddOn.IsAddOn(connection) && TextConfiguration.FromXml(connection.AddOn.Properties).EditOnOpen;
        }

        /// <summary>
        /// A null or empty selection gives NoError. If any selected entry's add-on type equals
        /// "sshshell" ignoring case, the whole selection is reported as an invalid script
        /// connection.
        /// </summary>
        public static QuickScriptActionState CanExecuteQuickScript(Connection[] currentConnections)
        {
            if (ArrayUtils.IsNullOrEmpty(currentConnections))
                return QuickScriptActionState.NoError;

            if (currentConnections.Any(c => string.Equals(c.AddOn.Type, "sshshell", StringComparison.InvariantCultureIgnoreCase)))
            {
                return QuickScriptActionState.IsInvalidScriptConnection;
            }

            return QuickScriptActionState.NoError;
        }

        /// <summary>
        /// This is the opposite rule to CanExecuteQuickScript: at least one selected entry must
        /// have the "sshshell" add-on type.
        /// </summary>
        public static bool CanExecuteScript(Connection[] currentConnections)
        {
            if (currentConnections == null || currentConnections.Length < 1)
                return false;

            return currentConnections.Any(c => string.Equals(c.AddOn.Type, "sshshell", StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Same rule and result as CanExecuteScript: a non-empty selection containing an "sshshell"
        /// add-on.
        /// </summary>
        public static bool CanExecuteTerminalScript(Connection[] currentConnections)
        {
            if (currentConnections != null && currentConnections.Length >= 1)
            {
                return currentConnections.Any(c => string.Equals(c.AddOn.Type, "sshshell", StringComparison.InvariantCultureIgnoreCase));
            }

            return false;
        }

        /// <summary>
        /// A null connection is rejected here, before wrapping, so the array overload never sees a
        /// null element from this path.
        /// </summary>
        public static bool CanFocusConnection(Connection currentConnection)
        {
            if (currentConnection == null)
                return false;

            return CanFocusConnection(new[] { currentConnection });
        }

        /// <summary>
        /// Focus needs exactly one selected entry that is open and is not a PowerShellScript entry;
        /// the types are compared by their enum names.
        /// </summary>
        public static bool CanFocusConnection(Connection[] currentConnections)
        {
            if (currentConnections != null && currentConnections.Length == 1)
            {
                if (OpenedConnectionManager.IsOpened(currentConnections[0]))
                {
                    return !string.Equals(currentConnections[0].ConnectionType.ToString(), ConnectionType.PowerShellScript.ToString()); //Powershell
                }
            }

            return false;
        }

        /// <summary>
        /// True when any selected entry is RDPConfigured; a null or empty selection gives false.
        /// </summary>
        public static bool CanLogOffConnections(Connection[] currentConnections)
        {
            if (ArrayUtils.IsNullOrEmpty(currentConnections))
                return false;

            return currentConnections.Any(c => c.ConnectionType == ConnectionType.RDPConfigured ||
                                                     c.ConnectionType == ConnectionType.RDPConfigured);
        }

        /// <summary>
        /// Null gives null; otherwise the entry's own Clone is used, with sub-connections copied
        /// only on request.
        /// </summary>
        public static Connection CloneConnection(Connection connection, bool cloneSubConnections)
        {
            if (connection == null)
                return null;

            return connection.Clone(false, cloneSubConnections);
        }

        /// <summary>
        /// Closing goes by ID through OpenedConnectionManager; a null connection is ignored.
        /// </summary>
        public static void CloseConnection(Connection connection)
        {
            if (connection == null) return;

            OpenedConnectionManager.Close(connection.ID);
        }

        /// <summary>
        /// Keeps entries listed in zero or one group and returns them as a new array.
        /// </summary>
        public static Connection[] ConnectionsNoMultiGroup()
        {
            var list = new List<Connection>();
            list.AddRange(Connections.Where(_ => _.Groups.Length <= 1));
            return list.ToArray();
        }

        /// <summary>
        /// Searches three descriptor sets in order (connection types, group types, credential
        /// types), matching the name ignoring case under the current culture; the first match wins.
        /// Example: a name present in both the connection and the group descriptors creates a plain
        /// connection. An unknown name returns null.
        /// </summary>
        public static Connection CreateConnectionByTypeName(string connectionTypeName, string subType)
        {
            foreach (ConnectionTypeDescriptor descriptor in ConnectionTypeManager.Descriptors)
            {
                if (string.Equals(descriptor.Name, connectionTypeName, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Built with default settings, then tagged with the caller's subtype.
                    var instance = CreateConnectionInstance(descriptor.ConnectionType, true);
                    instance.ConnectionSubType = subType;

                    return instance;
                }
            }

            foreach (GroupConnectionTypeDescriptor descriptor in GroupConnectionTypeManager.Descriptors)
            {
                if (string.Equals(descriptor.Name, connectionTypeName, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Group descriptors produce a Group entry whose GroupDetails.GroupType carries
                    // the descriptor's type.
                    var instance = CreateConnectionInstance(ConnectionType.Group, true);
                    instance.GroupDetails.GroupType = descriptor.ConnectionType;

                    return instance;
                }
            }

            foreach (CredentialResolverConnectionTypeDescriptor descriptor in CredentialTypeManager.Descriptors)
            {
                if (string.Equals(descriptor.Name, connectionTypeName, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Credential descriptors produce a CredentialEntry whose credential type comes
                    // from the descriptor.
                    var instance = CreateConnectionInstance(ConnectionType.CredentialEntry, true);
                    instance.Credentials.CredentialType = descriptor.ConnectionType;
                    return instance;
                }
            }

            return null;
        }

        /// <summary>
        /// Same as CreateConnectionInstance, then switches security to dynamic check-out without
        /// comments and read-only offline access.
        /// </summary>
        public static Connection CreateConnectionDynamicInstance(ConnectionType connectionType = ConnectionType.RDPConfigured, bool useDefaultSettings = false)
        {
            var instance = CreateConnectionInstance(connectionType, useDefaultSettings);
            instance.Security.CheckOutMode = CheckOutMode.Dynamic;
            instance.Security.CheckOutCommentMode = CheckOutCommentMode.Commentless;
            instance.Security.AllowOffline = AllowOffline.Read;

            return instance;
        }

        /// <summary>
        /// With useDefaultSettings, a non-null default type template from TemplateManager is
        /// returned as it is. Otherwise a bare instance of the type gets SetDefaultOptions, so that
        /// call is skipped when a template is used.
        /// </summary>
        public static Connection CreateConnectionInstance(ConnectionType connectionType = ConnectionType.RDPConfigured, bool useDefaultSettings = false)
        {
            if (useDefaultSettings)
            {
                var setting = TemplateManager.CreateDefaultTypeTemplate(connectionType, string.Empty, true, string.Empty);
                if (setting != null)
                    return setting;
            }

            var connection = new Connection
            {
                ConnectionType = connectionType
            };

            ConnectionManager.SetDefaultOptions(connection, connectionType);

            return connection;
        }

        /// <summary>
        /// A null source gives null; otherwise a SoftwareLicense entry is created in the source's
        /// current group, with an empty template ID meaning no template.
        /// </summary>
        public static Connection CreateDataEntryConnection(IConnectionSource source)
        {
            if (source == null)
                return null;

            return CreateNewConnection(source.CurrentGroup, string.Empty, ConnectionType.SoftwareLicense);
        }

        /// <summary>
        /// Creates a Group entry placed in the caller's current group.
        /// </summary>
        public static Connection CreateGroupConnection(string currentGroup)
        {
            var connection = CreateConnectionInstance(ConnectionType.Group);
            connection.Group = currentGroup;

            if (string.IsNullOrEmpty(connection.Group))
            {
                connection.Group = currentGroup;
            }
            return connection;
        }

        /// <summary>
        /// templateId picks the source. An empty string builds a default instance of the type, a
        /// non-empty ID builds from that template, and null builds a default only when no templates
        /// are configured. Any case that leaves no instance asks the user through
        /// TemplateManager.SelectTemplate.
        /// </summary>
        public static Connection CreateNewConnection(string currentGroup, string templateId, ConnectionType connectionType)
        {
            // When not ready, creation is still allowed while offline; only the online, not-ready
            // case returns null here.
            if (!IsReady)
                if (!OfflineManager.IsOffline)
                    return null;

            Connection newConnection = null;

            // An empty string and null are told apart on purpose, because null means the template
            // choice is still open.
            if (templateId == string.Empty)
            {
                newConnection = CreateConnectionInstance(connectionType, true);
            }
            else if (templateId != null)
            {
                newConnection = TemplateManager.CreateFromTemplate(templateId, true);
            }
            else if (OptionManager.Options.Templates.Count == 0)
            {
                newConnection = CreateConnectionInstance(connectionType, true);
            }


            // A template ID that yields no instance, or null with templates configured, falls back
            // to user selection; cancelling that returns null.
            if (newConnection == null)
            {
                newConnection = TemplateManager.SelectTemplate();
                if (newConnection == null)
                    return null;
            }


            // A group already set by the template is kept; only an empty group takes the caller's
            // current group.
            if (string.IsNullOrEmpty(newConnection.Group))
            {
                newConnection.Group = currentGroup;
            }

            // Template initialization runs after the group is settled, on every path that returns
            // an instance.
            TemplateManager.InitializeTemplateInstance(newConnection);
            return newConnection;
        }

        /// <summary>
        /// Same result as CreateDataEntryConnection but takes the group name directly.
        /// </summary>
        public static Connection CreateNewDataEntryConnection(string currentGroup)
        {
            return CreateNewConnection(currentGroup, string.Empty, ConnectionType.SoftwareLicense);
        }

        /// <summary>
        /// Concatenates one value per entry, without separators: UpdateDateTime if set, else
        /// CreationDateTime, else the ID. Example: an updated entry followed by a never-stamped one
        /// gives the update time text followed by the GUID text. The dates are formatted through
        /// ToString, so the text depends on the current culture.
        /// </summary>
        public static string CreateStamp(Connection[] connectionToStamps)
        {
            if (ArrayUtils.IsNullOrEmpty(connectionToStamps))
                return string.Empty;

            var connectionIDBuilder = new StringBuilder();
            foreach (var conn in connectionToStamps)
            {
                if (!conn.UpdateDateTime.HasValue)
                {
                    if (!conn.CreationDateTime.HasValue)
                    {
                        connectionIDBuilder.Append(conn.ID);
                    }
                    else
                    {
                        connectionIDBuilder.Append(conn.CreationDateTime);
                    }
                }
                else
                {
                    connectionIDBuilder.Append(conn.UpdateDateTime);
                }
            }
            return connectionIDBuilder.ToString();
        }

        /// <summary>
        /// Builds a group entry marked virtual, named with FileManager.GetFileName of the group
        /// path and placed at that path.
        /// </summary>
        public static Connection CreateVirtualGroupConnection(string currentGroup)
        {
            var connection = CreateGroupConnection(currentGroup);
            if (connection == null)
                return null;

            connection.Name = FileManager.GetFileName(currentGroup);
            connection.Group = currentGroup;
            connection.GroupDetails.IsVirtual = true;

            return connection;
        }

        /// <summary>
        /// Offline deletion needs AllowOfflineEdit. It stamps the updater and local time, records
        /// OfflineAction.Delete, removes, logs and disposes the entry, merges offline changes and
        /// reloads the main view. This branch returns false in both outcomes.
        /// </summary>
        public static bool DeleteConnection(BaseConnectionDataSource connectionDataSource, Connection connection, ConnectionDataSourceDestination destination = ConnectionDataSourceDestination.Default)
        {
            if (OfflineManager.IsOffline)
            {
                //cant delete in connected mode while offline
                if (!OfflineManager.AllowOfflineEdit)
                    return false;

                connection.UpdatedBy = SecurityManager.CurrentWindowsUserName;
                connection.UpdateDateTime = DateTime.Now;

                connection.OfflineAction = OfflineAction.Delete;

                OfflineManager.AddOrUpdate(connection, connectionDataSource);
                rdmConnectionList.RemoveConnection(connection);


                LogManager.LogConnectionDeleted(connection);

                connection.Dispose();

                OfflineService.MergeOfflineChanges();

                UIService.FrmMain.LoadAllConnectionView(true);

                return false;
            }

            // Online, the entry leaves the visible list before the data source is asked to delete
            // it. If that deletion fails, false is returned and the entry stays out of the list
            // without being disposed.
            if (!IsReady) return false;
            rdmConnectionList.RemoveConnection(connection);

            // Default follows private mode, Private always targets the private data source, and
            // any other destination keeps the data source passed in.
            switch (destination)
            {
                case ConnectionDataSourceDestination.Default:
                    if (PrivateConnectionManager.IsCurrent)
                    {
                        connectionDataSource = PrivateConnectionManager.PrivateDataSource;
                    }
                    break;

                case ConnectionDataSourceDestination.Private:
                    connectionDataSource = PrivateConnectionManager.PrivateDataSource;
                    break;
            }

            if (!connectionDataSource.DeleteConnection(connection))
                return false;

            LogManager.LogConnectionDeleted(connection);

            connection.Dispose();

            // During a batch the reload and refresh are skipped, leaving them to whoever closes
            // the batch.
            if (!connectionDataSource.IsInBatch)
            {
                ReloadDataSourcesAndRefreshView();
            }

            // A backup of the data source and all connections runs after each successful online
            // delete.
            BackupManager.Backup(DataSource, Connections, EntryCount);

            return true;
        }

        /// <summary>
        /// Allowed when ready, or when offline with offline edit enabled. Unlike DeleteConnection,
        /// the entry is not deleted from the data source: its GroupMain placement is removed
        /// through GroupConnectionTypeManager and the entry is saved back, then disposed.
        /// </summary>
        public static bool DeleteConnectionShortcut(BaseConnectionDataSource connectionDataSource, Connection connection)
        {
            if (!IsReady && (!OfflineManager.IsOffline || !OfflineManager.AllowOfflineEdit))
                return false;

            rdmConnectionList.RemoveConnection(connection);

            LogManager.LogConnectionShortcutDeleted(connection);

            GroupConnectionTypeManager.DeleteMultiGroups(connection, connection.GroupMain);
            SaveConnection(connectionDataSource, connection, null, ConnectionDataSourceDestination.Default, true);

            connection.Dispose();

            return true;
        }

        /// <summary>
        /// Returns the names of Group entries, deduplicated with the default case-sensitive
        /// comparison. Example: "Servers" and "servers" both stay.
        /// </summary>
        public static string[] DistinctGroupList(Connection[] items)
        {
            if (ArrayUtils.IsNullOrEmpty(items))
                return new string[0];

            return items.Where(c => c.ConnectionType == ConnectionType.Group).Select(c => c.Name).Distinct().ToArray();
        }

        public static void ExecuteChannelTest(Connection[] list)
        {
            // For each entry, an anonymous-session open is started only while
            // OpenedConnectionManager reports an anonymous session already open; otherwise that
            // entry is skipped.
            list.ForEach(c =>
            {
                bool isTested = false;

                if (OpenedConnectionManager.IsAnonymousOpened())
                {
                    OpenedConnectionManager.OpenConnection(c, ExecutionMode.AnonymousSession, () =>
                    {
                        isTested = true;
                    });
                }
            });
        }

        /// <summary>
        /// check if conenction exists, use the id as a mean of comparison
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool Exists(Guid id)
        {
            // A linear scan over Connections; a null or empty list gives false.
            if (ArrayUtils.IsNullOrEmpty(Connections))
                return false;

            foreach (var conn in Connections)
            {
                if (conn.ID == id)
                {
                    return true;
                }
            }
            return false;
        }

        public static string ExtractConnectionString(Connection connection, bool applyCredentials)
        {
            // A null result from ExtractDataConnectionString, such as for a null connection, is
            // passed on as null.
            var dataConnectionString = ExtractDataConnectionString(connection, applyCredentials);
            if (dataConnectionString == null) 
                return null;

            return dataConnectionString.ConnectionString;
        }

        public static CredentialInfo ExtractCredentials(Connection connection, bool applyCredentials, bool resolve)
        {
            // Unlike the other Extract methods, a null connection gives an empty CredentialInfo
            // rather than null.
            if (connection == null) 
                return new CredentialInfo(); 

            // remove $pwd$ from password field option until we deprecate that entry type.
            if (connection.AllowPasswordVariable)
            {
                // Works on a clone so the caller's entry keeps its AllowPasswordVariable setting.
                connection = connection.Clone(true, true);
                connection.AllowPasswordVariable = false;
            }

            if (applyCredentials)
            {
                //wont apply anything if the entry is already configured.
                connection = ApplyCredentialEntry(connection, false, true);
                // If applying the credential entry yields nothing, an empty CredentialInfo is
                // returned.
                if (connection == null)
                    return new CredentialInfo();
            }

            return ConnectionTypeManager.GetHostCredentialInfo(connection, resolve);
        }

        public static DataConnectionString ExtractDataConnectionString(Connection connection, bool applyCredentials)
        {
            if (connection == null)
                return null;

            if (applyCredentials)
            {
                //wont apply anything if the entry is already configured.
                connection = ApplyCredentialEntry(connection, false, true);
                if (connection == null) return null;
            }

            // applyCredentials is also passed to the connection string lookup, not only used for
            // the ApplyCredentialEntry step.
            return ConnectionTypeManager.GetConnectionString(connection, applyCredentials);
        }

        public static DataPrivateKey ExtractDataPrivateKey(Connection connection, bool applyCredentials)
        {
            if (connection == null)
                return null;

            if (applyCredentials)
            {
                //wont apply anything if the entry is already configured.
                connection = ApplyCredentialEntry(connection, false, true);
                if (connection == null) return null;
            }

            return ConnectionTypeManager.GetPrivateKey(connection, applyCredentials);
        }

        public static string ExtractDomain(Connection connection, bool applyCredentials)
        {
            if (connection == null)
                return null;

            if (applyCredentials)
            {
                //wont apply anything if the entry is already configured.
                connection = ApplyCredentialEntry(connection, false, true);
                if (connection == null) return null;
            }

            return ConnectionTypeManager.GetHostDomain(connection, applyCredentials);
        }

        public static string ExtractHostName(Connection connection, bool applyCredentials)
        {
            if (connection == null)
                return null;

            if (applyCredentials)
            {
                //wont apply anything if the entry is already configured.
                connection = ApplyCredentialEntry(connection, false, true);
                if (connection == null) return null;
            }

            // The host is passed through VariableManager.FormatAddhoc with this connection as
            // context before it is returned.
            return VariableManager.FormatAddhoc(ConnectionTypeManager.GetHost(connection), false, connection, 0);
        }

        public static string ExtractPassword(Connection connection, bool applyCredentials)
        {
            if (connection == null) 
                return null;

            // remove $pwd$ from password field option until we deprecate that entry type.
            if (connection.AllowPasswordVariable)
            {
                // A clone is changed here, so clearing the flag does not affect the stored entry.
                connection = connection.Clone(true, true);
                connection.AllowPasswordVariable = false;
            }

            if (applyCredentials)
            {
                //wont apply anything if the entry is already configured.
                connection = ApplyCredentialEntry(connection, false, true);
                if (connection == null)
                    return null;
            }

            return ConnectionTypeManager.GetHostPassword(connection, applyCredentials);
        }

        public static string ExtractSerial(Connection connection)
        {
            if (connection == null)
                return null;

            // The serial is chosen by the entry's name from its data entry's software serials.
            string ret = SelectSerial(connection.Name, connection.DataEntry.SoftwareSerials);

            // An empty selection is turned into null, so callers only have to check for null.
            if (string.IsNullOrEmpty(ret))
                return null;

            return ret;
        }

        public static string ExtractUrl(Connection connection, bool applyCredentials)
        {
            if (connection == null)
                return null;

            if (applyCredentials)
            {
                //wont apply anything if the entry is already configured.
                connection = ApplyCredentialEntry(connection, false, false);
                if (connection == null)
                    return null;
            }

            return ConnectionTypeManager.GetUrl(connection);
        }

        public static string ExtractUserName(Connection connection, bool applyCredentials)
        {
            if (connection == null)
                return null;

            if (applyCredentials)
            {
                //wont apply anything if the entry is already configured.
                connection = ApplyCredentialEntry(connection, false, true);
                if (connection == null)
                    return null;
            }

            return ConnectionTypeManager.GetHostUserName(connection, applyCredentials);
        }

        public static Connection FindConnection(Guid? connectionId)
        {
            // A missing ID gives null; otherwise the search is delegated to the two-argument
            // overload with null as its second argument.
            if (!connectionId.HasValue)
                return null;

            return FindConnection(connectionId.Value, null);
        }
    }
}
