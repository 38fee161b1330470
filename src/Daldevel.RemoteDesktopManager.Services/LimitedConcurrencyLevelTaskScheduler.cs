/*
 * Runs tasks with a cap on how many thread-pool work items may execute them at once, and exposes a
 * set of service objects that mostly forward each call to a static manager or helper while keeping
 * no state of their own. The scheduler keeps one FIFO linked list of queued tasks, guarded by
 * locking that list, and a counter of active drain loops. QueueTask appends a task and starts a
 * new drain loop only while the counter is below the cap. Each loop pulls tasks until the list is
 * empty and then gives its slot back. A thread-static flag marks drain threads so that inlining
 * happens only there. Beyond forwarding, DataSourceService builds a private vault data source from
 * the current data source's settings, and SendKeyService sends plain keystrokes through Windows
 * Forms directly.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The counter of drain loops never exceeds the cap because it is only raised under the lock
    /// after checking it. For example, with a cap of 2 and five tasks queued quickly, the first two
    /// QueueTask calls each start a loop. The other three calls only append, and the two loops
    /// drain all five tasks between them.
    /// </summary>
    public class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
    {
        // Indicates whether the current thread is processing work items.
        [ThreadStatic]
        private static bool _currentThreadIsProcessingItems;
        
        // The list of tasks to be executed
        private readonly LinkedList<Task> _tasks = new LinkedList<Task>(); // protected by lock(_tasks)
        
        // The maximum concurrency level allowed by this scheduler.
        private readonly int _maxDegreeOfParallelism;
 
        // The number of delegates currently queued or running to process tasks.
        private int _delegatesQueuedOrRunning = 0; // protected by lock(_tasks)
        
        /// <summary>
        /// The cap must be at least 1. With 0, the check in QueueTask could never pass, so no drain
        /// loop would ever start and queued tasks would never run.
        /// </summary>
        public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
        {
            if (maxDegreeOfParallelism < 1)
            {
                // Only the parameter name is passed, so the exception message is the default
                // out-of-range text plus that name.
                throw new ArgumentOutOfRangeException("maxDegreeOfParallelism");
            }
            
            _maxDegreeOfParallelism = maxDegreeOfParallelism;
        }
        
        // Queues a task to the scheduler.
        protected sealed override void QueueTask (Task task)
        {
            // Add the task to the list of tasks to be processed.  If there aren't enough
            // delegates currently queued or running to process tasks, schedule another.
            lock (_tasks)
            {
                // Appending at the tail while workers take from the head keeps tasks in submission
                // order within this scheduler.
                _tasks.AddLast(task);
                // The empty check in a drain loop and this append share the same lock. So either a
                // running loop still sees the new task, or it has already released its slot and
                // this check starts a fresh loop. A task cannot be left in the list with no loop
                // to run it.
                if (_delegatesQueuedOrRunning < _maxDegreeOfParallelism)
                {
                    // The slot is counted before the pool item is even queued, so another
                    // QueueTask call arriving before the new loop starts does not start an extra
                    // one.
                    ++_delegatesQueuedOrRunning;
                    // This is called while still holding the lock. It only queues a pool item and
                    // does not wait for it, so nothing runs under the lock here.
                    NotifyThreadPoolOfPendingWork();
                }
            }
        }
        
        // Inform the ThreadPool that there's work to be executed for this scheduler.
        private void NotifyThreadPoolOfPendingWork()
        {
            // UnsafeQueueUserWorkItem does not flow the caller's ExecutionContext into the work
            // item. The null state argument is ignored by the lambda.
            ThreadPool.UnsafeQueueUserWorkItem(_ =>
            {
                // Note that the current thread is now processing work items.
                // This is necessary to enable inlining of tasks into this thread.
                _currentThreadIsProcessingItems = true;
                // The finally clears the thread-static flag even if a task or the loop throws. The
                // pool thread will go on to run unrelated work that must not be treated as a drain
                // thread.
                try
                {
                    // Process all available items in the queue.
                    while (true)
                    {
                        // The task is taken under the lock but executed after the lock is
                        // released. If it ran while holding the lock, QueueTask, TryDequeue and
                        // the other loops would block for its whole run.
                        Task item;
                        // Taking the lock once per task lets QueueTask and TryDequeue interleave
                        // between items, so a task queued mid-drain is picked up by this same
                        // loop.
                        lock (_tasks)
                        {
                            // When there are no more items to be processed,
                            // note that we're done processing, and get out.
                            if (_tasks.Count == 0)
                            {
                                // The slot is released inside the lock that saw the empty list,
                                // which is what lets QueueTask reliably decide whether a new loop
                                // is needed.
                                --_delegatesQueuedOrRunning;
                                // Leaving the loop ends this pool work item, and the finally then
                                // clears the drain flag.
                                break;
                            }
                            
                            // Get the next item from the queue
                            item = _tasks.First.Value;
                            // Removing the head node pairs with the tail append in QueueTask to
                            // give first-in, first-out order.
                            _tasks.RemoveFirst();
                        }
                        
                        // Execute the task we pulled out of the queue
                        base.TryExecuteTask(item);
                    }
                }
                // We're done processing items on the current thread
                finally {
                    // After this, a later inline request on this pool thread returns false,
                    // because it is no longer draining this scheduler's list.
                    _currentThreadIsProcessingItems = false; 
                }
            }, null);
        }
        
        // Attempts to execute the specified task on the current thread.
        protected sealed override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            // If this thread isn't already processing a task, we don't support inlining
            if (!_currentThreadIsProcessingItems) return false;

            // If the task was previously queued, remove it from the queue
            if (taskWasPreviouslyQueued)
                // Try to run the task.
                if (TryDequeue(task))
                    return base.TryExecuteTask(task);
                else
                    return false;
            else
                return base.TryExecuteTask(task);
        }
        
        // Attempt to remove a previously scheduled task from the scheduler.
        protected sealed override bool TryDequeue (Task task)
        {
            // LinkedList.Remove returns false when the task is no longer in the list, for example
            // when a drain loop already took it. In that case the inline path reports failure
            // rather than running the task a second time.
            lock (_tasks) return _tasks.Remove(task);
        }
        
        // Gets the maximum concurrency level supported by this scheduler.

        public sealed override int MaximumConcurrencyLevel
        {
            // This reports the constructor argument unchanged, so a scheduler built with 4 reports
            // 4, however many loops are active.
            get { return _maxDegreeOfParallelism; }
        }
        
        // Gets an enumerable of the tasks currently scheduled on this scheduler.
        protected sealed override IEnumerable<Task> GetScheduledTasks ()
        {
            // lockTaken records whether TryEnter really acquired the monitor. The finally then
            // calls Exit only in that case, since exiting a monitor that is not held throws
            // SynchronizationLockException.
            bool lockTaken = false;
            try
            {
                // TryEnter with no timeout does not wait. If another thread holds the list lock,
                // this returns at once with lockTaken still false.
                Monitor.TryEnter(_tasks, ref lockTaken);
                // The list object itself is returned, not a snapshot. The finally releases the
                // lock as the method returns, before the caller starts enumerating.
                if (lockTaken) return _tasks;
                else throw new NotSupportedException();
            }
            finally
            {
                // This runs after the return value or exception has been set up, so the lock is
                // released on both paths.
                if (lockTaken) Monitor.Exit(_tasks);
            }
        }
    }

    /// <summary>
    /// Every member forwards its arguments unchanged to SessionToolManager and returns its result,
    /// so behaviour on null or unknown input is whatever the manager does.
    /// </summary>
    public class SessionToolService : ISessionToolService, IService
    {
        public string ServiceName => "SessionToolService";

        public MacroScriptToolVisibility GetDefaultVisibility(string id)
        {
            return RemoteDesktopManager.Managers.SessionToolManager.GetDefaultVisibility(id);
        }

        public bool IsMacroOrScriptOnly(Connection connection)
        {
            return RemoteDesktopManager.Managers.SessionToolManager.IsMacroOrScriptOnly(connection);
        }

        public bool IsMacroScriptTool(Connection connection)
        {
            return RemoteDesktopManager.Managers.SessionToolManager.IsMacroScriptTool(connection);
        }

        /// <summary>
        /// When source is omitted, its default of null is passed straight through to the manager.
        /// </summary>
        public bool PrepareCredentials(Connection connection, ToolCredentialSource? source = default)
        {
            return RemoteDesktopManager.Managers.SessionToolManager.PrepareCredentials(connection, source);
        }
    }

    /// <summary>
    /// Most members read or write the matching DataSourceManager member on each access, so values
    /// are never cached here. The exception is CreatePrivateVaultXmlDataSource, which builds its
    /// result locally.
    /// </summary>
    public class DataSourceService : IDataSourceService, IService
    {
        public string ServiceName => "DataSourceService";

        public DataSourceSessionState CurrentSessionState => RemoteDesktopManager.Managers.DataSourceManager.CurrentSessionState;

        /// <summary>
        /// The add and remove accessors attach handlers directly to the manager's event. The
        /// manager therefore holds the subscribers, and a handler is removed only by passing the
        /// same delegate.
        /// </summary>
        public event EventHandler DataSourceChanged
        {
            add => RemoteDesktopManager.Managers.DataSourceManager.DataSourceChanged += value;
            remove => RemoteDesktopManager.Managers.DataSourceManager.DataSourceChanged -= value;
        }

        public string DBID => RemoteDesktopManager.Managers.DataSourceManager.DBID;

        public RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource DataSource
        {
            get => RemoteDesktopManager.Managers.DataSourceManager.DataSource;
            // Setting the data source here replaces the manager's current one. Later reads
            // anywhere, including inside CreatePrivateVaultXmlDataSource, see the new value.
            set => RemoteDesktopManager.Managers.DataSourceManager.DataSource = value;
        }

        public RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource[] DataSources => RemoteDesktopManager.Managers.DataSourceManager.DataSources;

        public string DataSourceID => RemoteDesktopManager.Managers.DataSourceManager.DataSourceID;

        public DataSourceSettings DataSourceSettings => RemoteDesktopManager.Managers.DataSourceManager.DataSourceSettings;

        public bool DisableDataSourceChanged
        {
            get => RemoteDesktopManager.Managers.DataSourceManager.DisableDataSourceChanged;
            // This setter writes straight through to the manager's flag, so a change is seen by
            // every user of the manager and not only by callers of this service.
            set => RemoteDesktopManager.Managers.DataSourceManager.DisableDataSourceChanged = value;
        }

        public bool IsAdvancedDataSource => RemoteDesktopManager.Managers.DataSourceManager.IsAdvancedDataSource;

        public bool IsReadOnly => RemoteDesktopManager.Managers.DataSourceManager.IsReadOnly;

        public bool IsReady => RemoteDesktopManager.Managers.DataSourceManager.IsReady;

        public bool IsReadyOrOffline => RemoteDesktopManager.Managers.DataSourceManager.IsReadyOrOffline;

        public bool MergeCredentials => RemoteDesktopManager.Managers.DataSourceManager.MergeCredentials;

        public DataSourceUserSettings UserSettings => RemoteDesktopManager.Managers.DataSourceManager.UserSettings;

        public bool CanSaveDataSourcePassword(RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource)
        {
            return RemoteDesktopManager.Managers.DataSourceManager.CanSaveDataSourcePassword(dataSource);
        }

        /// <summary>
        /// Each use of DataSource re-reads the manager's current data source, which must be
        /// non-null, or the switch throws NullReferenceException. The connection type chooses the
        /// result: None gives null, DaldevelOnlineDrive gives an online-drive source, and any other
        /// value falls through to an XML private vault source.
        /// </summary>
        public RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource CreatePrivateVaultXmlDataSource()
        {
            switch (DataSource.PrivateVaultConnectionType)
            {
                case PrivateVaultConnectionType.None:
                    {
                        return null;
                    }
                // The online-drive source keeps the current data source's ID and sets private
                // vault mode. It copies the master key prompt flag and password from the private
                // vault settings.
                case PrivateVaultConnectionType.DaldevelOnlineDrive:
                    {
                        var onlineDriveDataSource = new RemoteDesktopManager.Business.DataSources.PrivateVaultDaldevelOnlineDriveConnectionDataSource
                        {
                            ID = DataSource.ID,
                            PrivateVaultMode = true,
                            PromptForMasterKeyPassword = DataSource.PrivateVaultPromptForMasterKeyPassword,
                            MasterKeyPassword = DataSource.PrivateVaultMasterKeyPassword,
                        };
                        // When the current source is an RDMO one, the file name and user name come
                        // from it, and default online credentials are turned off so that user name
                        // is used.
                        if (DataSource is RemoteDesktopManager.Business.DataSources.RDMOConnectionDataSource rdmo)
                        {
                            onlineDriveDataSource.FileName = DataSource.PrivateVaultFileName;
                            // For example, if PrivateVaultFileName is null or an empty string, the
                            // RDMO source's own FileName is used instead. A non-empty value is
                            // kept as-is.
                            if (string.IsNullOrEmpty(onlineDriveDataSource.FileName))
                            {
                                onlineDriveDataSource.FileName = rdmo.FileName;
                            }

                            onlineDriveDataSource.UseDefaultDaldevelOnlineCredentials = false;
                            onlineDriveDataSource.UserName = rdmo.UserName;
                        }
                        else
                        {
                            // For other source types, the private vault file name is taken
                            // unchanged even when empty. The user name comes from the global
                            // options instead of from the data source.
                            onlineDriveDataSource.FileName = DataSource.PrivateVaultFileName;
                            onlineDriveDataSource.UserName = RemoteDesktopManager.Managers.OptionManager.Options.RDMOUserName;
                        }
                        return onlineDriveDataSource;
                    }
            }
            // This case takes PersonalDataSourceID as its ID, not the current source's ID as in
            // the online-drive case. No other settings are copied.
            return new RemoteDesktopManager.Business.DataSources.PrivateVaultXmlConnectionDataSource
            {
                ID = DataSource.PersonalDataSourceID,
            };
        }

        public RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource FindDataSource(Guid id)
        {
            return RemoteDesktopManager.Managers.DataSourceManager.FindDataSource(id);
        }

        public RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource FindDataSourceByDBID(string dbid)
        {
            return RemoteDesktopManager.Managers.DataSourceManager.FindDataSourceByDBID(dbid);
        }

        public bool IsDataSourceOnline(RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource newDataSource)
        {
            return RemoteDesktopManager.Managers.DataSourceManager.IsDataSourceOnline(newDataSource);
        }

        public void SaveUserSettings()
        {
            RemoteDesktopManager.Managers.DataSourceManager.SaveUserSettings();
        }

        public void SelectDataSource()
        {
            RemoteDesktopManager.Managers.DataSourceManager.SelectDataSource();
        }

        public void Tick()
        {
            RemoteDesktopManager.Managers.DataSourceManager.Tick();
        }

        public string ProcessDataSourceSettingSerial()
        {
            return RemoteDesktopManager.Managers.DataSourceManager.ProcessDataSourceSettingSerial();
        }
    }

    /// <summary>
    /// The single member passes the connection to ProtocolHandlerManager and returns the URI string
    /// it builds.
    /// </summary>
    public class ProtocolHandlerService : IProtocolHandlerService, IService
    {
        public string ServiceName => "ProtocolHandlerService";

        public string GenerateOpenUri(Connection connection)
        {
            return RemoteDesktopManager.Managers.ProtocolHandlerManager.GenerateOpenUri(connection);
        }
    }

    /// <summary>
    /// The parameter object is handed to QuickConnectManager unchanged, and its boolean result is
    /// returned as-is.
    /// </summary>
    public class QuickConnectService : IQuickConnectService, IService
    {
        public string ServiceName => "QuickConnectService";

        public bool QuickConnect(Managers.QuickConnectParameter parameter)
        {
            return Managers.QuickConnectManager.QuickConnect(parameter);
        }
    }

    /// <summary>
    /// Encrypt and Decrypt pass the add-on ID along with the value, so the manager decides which
    /// add-on's handling applies. Nothing is transformed in this class.
    /// </summary>
    public class AddOnService : IAddOnService, IService
    {
        public IRemoteDesktopManagerProxy Proxy => RemoteDesktopManager.Managers.AddOnManager.Proxy;

        public string ServiceName => "AddOnService";

        public string AddOnName(string addOnID)
        {
            return RemoteDesktopManager.Managers.AddOnManager.AddOnName(addOnID);
        }

        public string Decrypt(string encryptedValue, string addOnID)
        {
            return RemoteDesktopManager.Managers.AddOnManager.Decrypt(encryptedValue, addOnID);
        }

        public string Encrypt(string value, string addOnID)
        {
            return RemoteDesktopManager.Managers.AddOnManager.Encrypt(value, addOnID);
        }

        public bool IsMissingAddOn(Connection connection)
        {
            return RemoteDesktopManager.Managers.AddOnManager.IsMissingAddOn(connection);
        }
    }

    /// <summary>
    /// Saved-search creation, editing, import, export and lookup all go straight to
    /// AdvancedSearchManager. Paths and names are not checked here.
    /// </summary>
    public class AdvancedSearchService : IAdvancedSearchService, IService
    {
        public string ServiceName => "AdvancedSearchService";

        public void CreateSearchParameters(SearchItemParameters searchItemParameters, string name, string description)
        {
            RemoteDesktopManager.Managers.AdvancedSearchManager.CreateSearchParameters(searchItemParameters, name, description);
        }

        public SearchItemParameters EditSavedSearch(SearchItemParameters searchItemParameters, SearchItemParameters newSearchItemParameters, string name, string description)
        {
            return RemoteDesktopManager.Managers.AdvancedSearchManager.EditSavedSearch(searchItemParameters, newSearchItemParameters, name, description);
        }

        public void ExportSearchParameters(string path, SearchItemParameters[] searchItemParameters)
        {
            RemoteDesktopManager.Managers.AdvancedSearchManager.ExportSearchParameters(path, searchItemParameters);
        }

        public SearchDescriptor GetDescriptor(SearchItemType searchItemType)
        {
            return RemoteDesktopManager.Managers.AdvancedSearchManager.GetDescriptor(searchItemType);
        }

        public void ImportSearchParameters(string path)
        {
            RemoteDesktopManager.Managers.AdvancedSearchManager.ImportSearchParameters(path);
        }

        public bool IsSearchParametersExists(string name)
        {
            return RemoteDesktopManager.Managers.AdvancedSearchManager.IsSearchParametersExists(name);
        }

        public Connection[] Search(SearchItemParameters parameters)
        {
            return RemoteDesktopManager.Managers.AdvancedSearchManager.Search(parameters);
        }
    }

    /// <summary>
    /// IsInitialized is read from the manager on each access, and Init forwards the credentials
    /// connection used to set up the manager.
    /// </summary>
    public class PasswordBoxService : IPasswordBoxService, IService
    {
        public bool IsInitialized => RemoteDesktopManager.Managers.PasswordBoxManager.IsInitialized;

        public string ServiceName => "PasswordBoxService";

        public IEnumerable<PasswordBoxManagement.Account> AccountList()
        {
            return RemoteDesktopManager.Managers.PasswordBoxManager.AccountList();
        }

        public void Init(RemoteDesktopManager.Business.CredentialsConnection credentialsConnection)
        {
            RemoteDesktopManager.Managers.PasswordBoxManager.Init(credentialsConnection);
        }

        public PasswordBoxManagement.Account SelectPasswordBoxEntry(RemoteDesktopManager.Business.CredentialsConnection credentialConnection)
        {
            return RemoteDesktopManager.Managers.PasswordBoxManager.SelectPasswordBoxEntry(credentialConnection);
        }

        /// <summary>
        /// The out parameter is filled by the manager's TryGetItem and flows back to the caller
        /// unchanged, together with its success flag.
        /// </summary>
        public bool TryGetItem(string accountId, out PasswordBoxManagement.Account account)
        {
            return RemoteDesktopManager.Managers.PasswordBoxManager.TryGetItem(accountId, out account);
        }
    }

    /// <summary>
    /// Each property calls PrivateConnectionManager again on every read. Two reads of Connections
    /// can therefore return different arrays if a Refresh happens in between.
    /// </summary>
    public class PrivateConnectionService : IPrivateConnectionService, IService
    {
        public Connection[] Connections => RemoteDesktopManager.Managers.PrivateConnectionManager.Connections;

        public Connection[] ConnectionsCache => RemoteDesktopManager.Managers.PrivateConnectionManager.ConnectionsCache;

        public Connection[] ConnectionWithSubConnections => RemoteDesktopManager.Managers.PrivateConnectionManager.ConnectionWithSubConnections;

        public Connection[] CredentialsAndCredentialDataEntries => RemoteDesktopManager.Managers.PrivateConnectionManager.CredentialsAndCredentialDataEntries;

        public int EntryCount => RemoteDesktopManager.Managers.PrivateConnectionManager.EntryCount;

        public bool IsCurrent => RemoteDesktopManager.Managers.PrivateConnectionManager.IsCurrent;

        public bool IsReadOnly => RemoteDesktopManager.Managers.PrivateConnectionManager.IsReadOnly;

        public bool IsReady => RemoteDesktopManager.Managers.PrivateConnectionManager.IsReady;

        public bool IsSupported => RemoteDesktopManager.Managers.PrivateConnectionManager.IsSupported;

        public string ServiceName => "PrivateConnectionService";

        public Connection[] ConnectionsNoMultiGroup()
        {
            return RemoteDesktopManager.Managers.PrivateConnectionManager.ConnectionsNoMultiGroup();
        }

        public Connection FindConnection(string connectionId)
        {
            return RemoteDesktopManager.Managers.PrivateConnectionManager.FindConnection(connectionId);
        }

        /// <summary>
        /// allowNull defaults to true here and is forwarded as given, so the manager decides what
        /// happens when no group matches.
        /// </summary>
        public Connection FindConnectionGroup(string groupName, bool allowNull = true)
        {
            return RemoteDesktopManager.Managers.PrivateConnectionManager.FindConnectionGroup(groupName, allowNull);
        }

        public Connection[] FindConnectionGroups(string groupName)
        {
            return RemoteDesktopManager.Managers.PrivateConnectionManager.FindConnectionGroups(groupName);
        }

        public Connection[] FindConnectionsInGroup(string groupName)
        {
            return RemoteDesktopManager.Managers.PrivateConnectionManager.FindConnectionsInGroup(groupName);
        }

        public string FindConnectionIDByName(string name, bool checkGlobalAvailability)
        {
            return RemoteDesktopManager.Managers.PrivateConnectionManager.FindConnectionIDByName(name, checkGlobalAvailability);
        }

        public string GetPrivateConnectionCacheID()
        {
            return RemoteDesktopManager.Managers.PrivateConnectionManager.GetPrivateConnectionCacheID();
        }

        public bool IsPrivateConnection(Connection connection)
        {
            return RemoteDesktopManager.Managers.PrivateConnectionManager.IsPrivateConnection(connection);
        }

        public void Refresh()
        {
            RemoteDesktopManager.Managers.PrivateConnectionManager.Refresh();
        }

        public void SaveConnectionContent(string content)
        {
            RemoteDesktopManager.Managers.PrivateConnectionManager.SaveConnectionContent(content);
        }
    }

    /// <summary>
    /// Account name, password and token resolution are all delegated to PMProManager with the
    /// arguments unchanged.
    /// </summary>
    public class PMProService : IPMProService, IService
    {
        public string ServiceName => "PMProService";

        public string GetAccountName(CredentialsConnection connection)
        {
            return RemoteDesktopManager.Managers.PMProManager.GetAccountName(connection);
        }

        public string GetPassword(CredentialsConnection connection)
        {
            return RemoteDesktopManager.Managers.PMProManager.GetPassword(connection);
        }

        public string ResolveLocalToken(string storedToken)
        {
            return RemoteDesktopManager.Managers.PMProManager.ResolveLocalToken(storedToken);
        }
    }

    /// <summary>
    /// A plain data holder for control IDs found on an HTML form. Nothing is validated, and a new
    /// instance starts with Discovered false and every string and the array null.
    /// </summary>
    public class HtmlDiscoverResult
    {
        bool _Discovered;
        string _FormId;
        string _PasswordControlId;
        string _SubmitControlId;
        /// <summary>
        /// The array and the single SubmitControlId are separate fields, so setting one does not
        /// change the other.
        /// </summary>
        string[] _SubmitControlIds;
        string _UserNameControlId;

        public HtmlDiscoverResult()
        {
        }

        public bool Discovered
        {
            get { return _Discovered; }
            set { _Discovered = value; }
        }

        public string FormId
        {
            get { return _FormId; }
            set { _FormId = value; }
        }

        public string PasswordControlId
        {
            get { return _PasswordControlId; }
            set { _PasswordControlId = value; }
        }

        public string SubmitControlId
        {
            get { return _SubmitControlId; }
            set { _SubmitControlId = value; }
        }

        public string[] SubmitControlIds
        {
            // The getter hands back the stored array reference. Changing its elements changes what
            // this result holds.
            get { return _SubmitControlIds; }
            set { _SubmitControlIds = value; }
        }

        public string UserNameControlId
        {
            get { return _UserNameControlId; }
            set { _UserNameControlId = value; }
        }
    }

    /// <summary>
    /// Descriptor lookups by type or name, and data source mode validation, are forwarded to
    /// TwoFactorManager.
    /// </summary>
    public class TwoFactorService : ITwoFactorService, IService
    {
        public BaseTwoFactorDescriptor[] Descriptors => RemoteDesktopManager.Managers.TwoFactorManager.Descriptors;

        public string ServiceName => "TwoFactorService";

        public BaseTwoFactorDescriptor Find(TwoFactorAuthenticationType authenticationType)
        {
            return RemoteDesktopManager.Managers.TwoFactorManager.Find(authenticationType);
        }

        public BaseTwoFactorDescriptor FindByName(string name)
        {
            return RemoteDesktopManager.Managers.TwoFactorManager.FindByName(name);
        }

        public bool ValidateDataSourceMode(TwoFactorInfo info, RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource)
        {
            return RemoteDesktopManager.Managers.TwoFactorManager.ValidateDataSourceMode(info, dataSource);
        }
    }

    public class SendKeyService : ISendKeyService, IService
    {
        public string ServiceName => "SendKeyService";

        /// <summary>
        /// This overload skips SendKeyManager and calls Windows Forms SendKeys.Send directly. It
        /// sends keystrokes to the active application, with no delays and no connection context.
        /// </summary>
        public void Send(string keys)
        {
            System.Windows.Forms.SendKeys.Send(keys);
        }

        /// <summary>
        /// The delays, the connection and the password flag are handed to SendKeyManager, which
        /// handles the timed sequence.
        /// </summary>
        public void Send(string sequence, int delay, int commandDelay, Connection connection, bool includePassword)
        {
            RemoteDesktopManager.Managers.SendKeyManager.Send(sequence, delay, commandDelay, connection, includePassword);
        }

        public void SendEnter()
        {
            RemoteDesktopManager.Managers.SendKeyManager.SendEnter();
        }
    }

    /// <summary>
    /// Backup, history, restore and login go to RDMOManager, and IsLogged and WebProxy are read
    /// from it on each access.
    /// </summary>
    public class RDMOService : IRDMOService, IService
    {
        public bool IsLogged => RemoteDesktopManager.Managers.RDMOManager.IsLogged;

        public string ServiceName => "RDMOService";

        public RDMOProxy.IRDMOClient WebProxy => RemoteDesktopManager.Managers.RDMOManager.WebProxy;

        public RDMOSaveBackupResult Backup(RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource, string connections, int entryCount, int itemCount, bool manualBackup)
        {
            return RemoteDesktopManager.Managers.RDMOManager.Backup(dataSource, connections, entryCount, itemCount, manualBackup);
        }

        public RemoteDesktopManager.Business.Entities.RDMOBackupHistory[] GetBackupHistory(string dataSourceName)
        {
            return RemoteDesktopManager.Managers.RDMOManager.GetBackupHistory(dataSourceName);
        }

        public void Login(bool forcePromptLucid)
        {
            // The manager's second argument is always passed as false, so callers of this service
            // cannot set it.
            RemoteDesktopManager.Managers.RDMOManager.Login(forcePromptLucid, false);
        }

        public Connection[] Restore(string dataSourceName, int historyId)
        {
            return RemoteDesktopManager.Managers.RDMOManager.Restore(dataSourceName, historyId);
        }
    }

    /// <summary>
    /// All three lookups go to NetworkHelper with the interface name unchanged, returning the
    /// address or interface name as a string.
    /// </summary>
    public class NetworkService : INetworkService, IService
    {
        public string ServiceName => "NetworkService";

        public string GetIPv4Address(string networkInterface)
        {
            return NetworkHelper.GetIPv4Address(networkInterface);
        }

        public string GetPrimaryIPv4Address()
        {
            return NetworkHelper.GetPrimaryIPv4Address();
        }

        public string GetPrimaryNetworkInterface()
        {
            return NetworkHelper.GetPrimaryNetworkInterface();
        }
    }
}
