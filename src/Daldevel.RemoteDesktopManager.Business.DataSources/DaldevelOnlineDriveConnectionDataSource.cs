/*
 * Keeps a connections XML file stored on a remote drive in sync with a local copy under the
 * data-source directory. Reads call UpdateFile, which downloads the remote file only when it
 * changed since the stored timestamp and writes it locally; the connections are then parsed from
 * that local file. Writes serialize the whole list to XML, upload it, then overwrite the local
 * copy. A background task started by WatchDrive repeats UpdateFile on a timer, while a
 * FileSystemWatcher on the local file refreshes the main view whenever the file is rewritten.
 * Login, unlock and batch editing build on the same client, cached URL and in-memory list.
 */
using Daldevel.Cloud.ApiWrapper;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Forms;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.Utils;
using Core.Graphics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Persisted through XmlSerializer, so only public read/write properties with setters, such as
    /// FileName, UserName, Server and PrivateVaultMode, describe a saved data source; the cached
    /// URL, path, client and watcher are rebuilt at run time.
    /// </summary>
    [Serializable]
    [XmlSerializerAssemblyAttribute("Services.XmlSerializers")]
    public class DaldevelOnlineDriveConnectionDataSource : BaseXmlConnectionDataSource, ICloudDataSource
    {
        /// <summary>
        /// Returned by Server whenever the backing field is null or empty, and compared in
        /// ShouldSerializeServer so the default is not written out.
        /// </summary>
        public const string DefaultServer = "https://online-drive.example";

        #region Properties

        /// <summary>
        /// Snapshot taken by the outermost BeginBatch. While IsInBatch is true, DeleteConnection
        /// and DoSaveConnection edit this list in place and Save returns without writing, so
        /// EndBatch can write every change at once.
        /// </summary>
        private readonly List<Connection> batchConnections = new List<Connection>();

        private List<Connection> BatchConnections
        {
            get { return batchConnections; }
        }

        /// <summary>
        /// Last-modified time of the remote file, sent to ReadBytesFromWebIfModifiedSince. It
        /// starts at DateTime.MinValue so the first read downloads the file, and it is updated only
        /// after a successful 200 download.
        /// </summary>
        private DateTime DevolutionOnlineDriveFileDateTime { get; set; }

        IRDMOClient client;
        /// <summary>
        /// Created lazily with the UserName current at first access. GetDataSourceSettings may
        /// replace the backing field with the shared RDMOManager proxy; if that cast yields null,
        /// the next access here builds a new client.
        /// </summary>
        public IRDMOClient Client
        {
            get
            {
                if (client == null)
                {
                    client = CloudManager.CreateWebClient(this, UserName);
                }
                return client;
            }
        }


        private string daldevelDriveFileUrl;
        private Task driveWatchTask;

        /// <summary>
        /// Yields null when there is no internet connection or the source is not logged in, which
        /// UpdateFile treats as going offline. Otherwise the URL is asked from the client once and
        /// cached; callers clear daldevelDriveFileUrl to force a new lookup.
        /// </summary>
        private string DaldevelDriveFileUrl
        {
            get
            {
                if (!BusinessManager.ApplicationService.IsInternetConnected)
                {
                    return null;
                }

                if (!IsLogged)
                {
                    return null;
                }

                if (!string.IsNullOrEmpty(daldevelDriveFileUrl))
                {
                    return daldevelDriveFileUrl;
                }

                try
                {
                    // Assignment and return in one step, so a successful lookup is cached for
                    // later calls.
                    return daldevelDriveFileUrl = Client.GetDriveConnectionsFileUrl(FileName);
                }
                catch (WebException ex)
                {
                    // A failed lookup is only logged; returning null lets callers fall back to
                    // offline handling instead of failing.
                    LogManager.LogSilentError(ex);
                }

                return null;
            }
        }

        public override DataSourceType DataSourceType
        {
            get { return DataSourceType.DaldevelOnlineDrive; }
        }

        public override DataSourceUsage DataSourceUsage
        {
            get { return DataSourceUsage.Default; }
        }

        private string fileName;

        /// <summary>
        /// Setting a new name clears fullFileName so FullFileName rebuilds the local path on next
        /// access.
        /// </summary>
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
                fullFileName = null;
            }
        }

        private string fullFileName;

        /// <summary>
        /// Built once and cached until FileName or UserName changes. If a null is returned, nothing
        /// is cached, so a later call tries again.
        /// </summary>
        public string FullFileName
        {
            get
            {
                if (string.IsNullOrEmpty(fullFileName))
                {
                    var userName = UserName;

                    // When the client holds a bearer token, the preferred_username claim of that
                    // JWT replaces UserName; First throws if the token has no such claim.
                    if (!string.IsNullOrEmpty(Client.BearerToken))
                    {
                        var token = Client.BearerToken;
                        userName = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler().ReadJwtToken(token).Claims.First(p => p.Type == "preferred_username").Value;
                    }

                    if (string.IsNullOrEmpty(userName))
                    {
                        return null;
                    }

                    // Example: user "alice", FileName "Drive_Connections.xml", PrivateVaultMode
                    // false gives "alice\Drive_Connections.xml"; with PrivateVaultMode true it
                    // gives "alice\.\PrivateVault\Drive_Connections.xml". The result is passed
                    // through FileUtils.TrimIllegalFileChars before being combined with the
                    // data-source directory.
                    fullFileName = FileUtils.TrimIllegalFileChars(userName + @"\" + (PrivateVaultMode ? @".\PrivateVault\" : string.Empty) + FileName);
                    fullFileName = FileUtils.Combine(FileManager.GetDataSourceDirectory(this), fullFileName);
                }
                return fullFileName;
            }
        }

        public override bool IsAutoRefreshSupported
        {
            get { return false; }
        }

        public override bool IsCustomOffline
        {
            get { return true; }
        }

        [XmlIgnore]
        public override bool IsLogged
        {
            get
            {
                return base.IsLogged;
            }

            set
            {
                base.IsLogged = value;
            }
        }

        [XmlIgnore]
        public RDMOLoginEntity LoginInfo { get; private set; }

        public bool PrivateVaultMode { get; set; }

        /// <summary>
        /// Falls back to DefaultServer while the backing field is null or empty, so a source that
        /// never set a server still has an address.
        /// </summary>
        public string Server
        {
            get
            {
                if (string.IsNullOrEmpty(server))
                {
                    return DefaultServer;
                }

                return server;
            }

            set
            {
                server = value;
            }
        }

        public override string TypeName
        {
            get { return "DaldevelOnlineDrive"; }
        }

        [DefaultValueAttribute(true)]
        public bool UseDefaultDaldevelOnlineCredentials { get; set; }

        private string userName;

        public string UserName
        {
            get
            {
                return userName;
            }

            set
            {
                userName = value;
                // Like FileName, a new user name invalidates the cached local path, because the
                // user name is its first folder.
                fullFileName = null;
            }
        }

        public override bool AllowCustomImageDefaultValue
        {
            get { return false; }
        }

        /// <summary>
        /// Locking is allowed only when DisableLock is off and a master key is set.
        /// </summary>
        public override bool AllowLock
        {
            get
            {
                if (DisableLock)
                {
                    return false;
                }

                return !StringUtils.IsNullOrEmpty(MasterKey);
            }
        }

        public override bool IsCustomOfflineModeAvailable
        {
            get
            {
                return true;
            }
        }

        public override Core.Graphics.IImage ImageLarge
        {
            get { return ImageResources.DataSourceDODLarge; }
        }

        public override Core.Graphics.IImage ImageSmall
        {
            get { return ImageResources.DataSourceDODSmall; }
        }

        public override IImage DashboardImageLarge
        {
            get
            {
                return ImageResources.DashboardDODLarge;
            }
        }

        public override string SvgName
        {
            get
            {
                return SvgNames.DOD;
            }
        }

        public bool IsDefaultDaldevelOnlineCredentialsSupported
        {
            get
            {
                return true;
            }
        }

        public override bool SupportDataSourceInfoHtml
        {
            get
            {
                return true;
            }
        }

        public override bool SupportMasterKey
        {
            get { return true; }
        }

        public override bool SupportOfflineMode
        {
            get { return true; }
        }

        public override bool SupportBackup
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// AutoRefreshInterval of 30 is below the 60-second floor WatchDrive applies, so polling
        /// runs every 60 seconds by default.
        /// </summary>
        public DaldevelOnlineDriveConnectionDataSource()
        {
            CompressContent = true;
            AutoRefreshInterval = 30;

            UseDefaultDaldevelOnlineCredentials = IsDefaultDaldevelOnlineCredentialsSupported;
            DevolutionOnlineDriveFileDateTime = DateTime.MinValue;

            server = null;

            // SystemEvents is static and keeps a reference to this handler, so Dispose must
            // unsubscribe it for the instance to be released.
            Microsoft.Win32.SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
        }

        /// <summary>
        /// Only the Suspend mode is handled: cancelling the token makes the polling loop exit
        /// within about one second. Nothing here restarts polling on resume.
        /// </summary>
        void SystemEvents_PowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            if (e.Mode == Microsoft.Win32.PowerModes.Suspend)
            {
                if (tokenSource != null)
                {
                    LogManager.LogDebug("DOD-suspend", DebugLevel.DataSource);
                    LogManager.LogDebug(this.Name, DebugLevel.DataSource);
                    tokenSource.Cancel();
                }
            }
        }

        public override void ClearCredentials()
        {
            base.ClearCredentials();

            // Clearing UserName also clears the cached local path through its setter.
            UserName = string.Empty;
        }

        /// <summary>
        /// One watcher per instance. WatchFile enables it, and onFileChanged turns events off while
        /// handling a change so a burst of writes triggers only one refresh.
        /// </summary>
        FileSystemWatcher fileSystemWatcher = new FileSystemWatcher();

        private string server;
        /// <summary>
        /// Replaced on every WatchDrive call after the previous one is cancelled; Suspend,
        /// BeforeUnselect, Dispose and going offline cancel it.
        /// </summary>
        private CancellationTokenSource tokenSource;

        #endregion Properties

        #region Methods

        static void RefreshView()
        {
            ((IConnectionSource)UIService.FrmMain).RefreshView(true);
        }

        /// <summary>
        /// Copies this instance's drive-specific settings onto the given data source; a source of
        /// another type only receives what base.Assign handles. Setting UserName and FileName on
        /// the target clears its cached local path.
        /// </summary>
        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            var dodDataSource = dataSource as DaldevelOnlineDriveConnectionDataSource;

            if (dodDataSource == null)
            {
                return;
            }

            dodDataSource.UseDefaultDaldevelOnlineCredentials = UseDefaultDaldevelOnlineCredentials;
            dodDataSource.UserName = UserName;
            dodDataSource.FileName = FileName;
            dodDataSource.MasterKeyPassword = MasterKeyPassword;
            dodDataSource.AlwaysAskForPassword = AlwaysAskForPassword;
            dodDataSource.Server = Server;
        }

        /// <summary>
        /// Stops the polling task before the base unselect logic runs, so no poll fires for a
        /// source that is no longer active.
        /// </summary>
        public override void BeforeUnselect()
        {
            if (tokenSource != null)
            {
                tokenSource.Cancel();
            }

            base.BeforeUnselect();
        }

        /// <summary>
        /// Only the outermost call loads the list, which may download the remote file; nested calls
        /// reuse the snapshot already in BatchConnections.
        /// </summary>
        public override void BeginBatch()
        {
            if (!IsInBatch)
            {
                var connections = GetConnections();
                BatchConnections.Clear();
                BatchConnections.AddRange(connections);
            }
            base.BeginBatch();
        }

        /// <summary>
        /// Outside a batch the list is freshly read, which refreshes the remote copy first, so the
        /// removal applies to the latest file. A null or empty result gives an empty list. Inside a
        /// batch Save only returns true and the write is left to EndBatch.
        /// </summary>
        public override bool DeleteConnection(Connection connection)
        {
            List<Connection> list;
            if (IsInBatch)
            {
                list = BatchConnections;
            }
            else
            {
                list = new List<Connection>();
                var arr = GetConnections();
                if (!ArrayUtils.IsNullOrEmpty(arr))
                {
                    list.AddRange(arr);
                }
            }

            DoRemove(list, connection);
            return Save(list);
        }

        /// <summary>
        /// Cancels polling and detaches the static power-event handler before the base disposal.
        /// </summary>
        public override void Dispose()
        {
            if (tokenSource != null)
            {
                tokenSource.Cancel();
            }


            Microsoft.Win32.SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            base.Dispose();
        }

        /// <summary>
        /// The base call runs first so IsInBatch already reflects the end of the outermost batch;
        /// only then does Save see IsInBatch false and write the collected list.
        /// </summary>
        public override void EndBatch()
        {
            base.EndBatch();
            if (!IsInBatch)
            {
                Save(BatchConnections);
            }
        }

        /// <summary>
        /// Returns an empty array when no local file exists, including when FullFileName is null,
        /// since File.Exists returns false for null.
        /// </summary>
        public override Connection[] GetConnections()
        {
            LogManager.LogDebug("DaldevelOnlineDriveConnectionDataSource.GetConnections()", DebugLevel.DataSource);
            try
            {
                using (DebugStopwatchManager.Create("DaldevelOnlineDriveConnectionDataSource.GetConnections", true))
                {
                    UpdateFile();

                    if (!File.Exists(FullFileName))
                    {
                        return new Connection[0];
                    }

                    return ReadXmlFile();
                }
            }
            finally
            {
                // Runs on every exit path, including exceptions, so the watcher and the polling
                // task are set up even when the read fails.
                WatchFile(FullFileName);

                // driveWatchTask is cleared by the task itself when it stops, so polling is
                // started again only after it ended.
                if (driveWatchTask == null)
                {
                    WatchDrive();
                }
            }
        }

        public override string GetDataSourceFileName()
        {
            return FullFileName;
        }

        /// <summary>
        /// Without internet this throws only when offline mode is None; with any offline mode it
        /// goes on so cached data can be used.
        /// </summary>
        public override DataSourceSettings GetDataSourceSettings()
        {
            if (!BusinessManager.ApplicationService.IsInternetConnected)
            {
                if (OfflineMode == OfflineMode.None)
                {
                    throw new NoInternetException();
                }
            }

            try
            {
                // The shared RDMOManager client is reused only when the password is not always
                // asked, RDMOManager is logged in, and it is logged in as the same non-blank user.
                // If the proxy is not an RDMOWebApiClient, or any of these conditions fails, a
                // full Login runs.
                if (!IsLogged)
                {
                    if (!AlwaysAskForPassword)
                    {
                        if (RDMOManager.IsLogged)
                        {
                            if (UserName == RDMOManager.LoggedUserName)
                            {
                                if (!string.IsNullOrWhiteSpace(UserName))
                                {
                                    client = RDMOManager.WebProxy as RDMOWebApiClient;
                                    if (client == null)
                                    {
                                        Login();
                                    }
                                }
                                else
                                {
                                    Login();
                                }
                            }
                            else
                            {
                                Login();
                            }
                        }
                        else
                        {
                            Login();
                        }

                    }
                    else
                    {
                        Login();
                    }

                    // Checked after either branch: a login the user dismissed surfaces as
                    // UserCancelConnectionException.
                    if (Client.UserCanceled)
                    {
                        throw new UserCancelConnectionException();
                    }
                }

                return base.GetDataSourceSettings();
            }
            catch (ActionFailedRetryException ex)
            {
                LogManager.LogDebug(ex);
                throw;
            }
            catch (RDMSLoginException ex)
            {
                LogManager.LogDebug(ex);
                throw;
            }
        }

        /// <summary>
        /// Same refresh path as GetConnections, but returns the raw XML text of the local copy, or
        /// an empty string when no local file exists. The watcher is set only when the file exists.
        /// </summary>
        public String GetXmlConnections()
        {
            LogManager.LogDebug("DaldevelOnlineDriveConnectionDataSource.GetConnections()", DebugLevel.DataSource);
            try
            {
                using (DebugStopwatchManager.Create("DaldevelOnlineDriveConnectionDataSource.GetConnections", true))
                {
                    UpdateFile();

                    if (!File.Exists(FullFileName))
                    {
                        return string.Empty;
                    }

                    WatchFile(FullFileName);

                    return ReadFileToString();
                }
            }
            finally
            {
                if (driveWatchTask == null)
                {
                    WatchDrive();
                }
            }
        }

        public override bool HasSessionChanged()
        {
            if (PrivateVaultMode)
            {
                return true; //Only way for private vault to refresh its UI;
            }

            return base.HasSessionChanged();
        }

        /// <summary>
        /// Reads only the local copy without calling UpdateFile, so it works with no network and no
        /// login.
        /// </summary>
        public override IEnumerable<Connection> LoadConnectionsFromCustomOfflineFile()
        {
            using (DebugStopwatchManager.Create("LoadConnectionsFromCustomOfflineFile", true))
            {
                if (!File.Exists(FullFileName))
                {
                    return new Connection[0];
                }

                return ReadXmlFile();
            }
        }

        /// <summary>
        /// After the base lock runs, the locked state is set only when AllowLock permits it.
        /// </summary>
        public override void Lock()
        {
            base.Lock();

            if (AllowLock)
            {
                IsLocked = true;
            }
        }

        /// <summary>
        /// Runs Client.Login through ThreadManager.InvokeAndReturn while a wait indicator is shown,
        /// and stores the returned entity in LoginInfo for Login() to inspect.
        /// </summary>
        private void Login(bool skipAuth)
        {
            using (var handler = new WaitProgressHandler(MsgResources.ConnectingToRemoteDesktopManagerOnline, 500))
            {
                LoginInfo = ThreadManager.InvokeAndReturn(() => Client.Login(null, skipAuth), false);
            }
        }

        /// <summary>
        /// Does nothing when already logged in. Success and GracePeriod persist the returned header
        /// on the client and mark the source logged in; GracePeriod also shows a warning. License
        /// and missing-data-source results throw UserCancelConnectionException, while account
        /// problems and any unlisted result throw ActionFailedRetryException.
        /// </summary>
        public override void Login()
        {
            if (IsLogged)
            {
                return;
            }

            LoginInfo = null;

            // AlwaysAskForPassword is passed as the skipAuth argument of the private overload.
            Login(AlwaysAskForPassword);
            RDMOManager.ProcessMessages(LoginInfo);

            switch (LoginInfo.Result)
            {
                case RDMOLoginResult.Success:
                case RDMOLoginResult.GracePeriod:
                    {
                        Client.PersistHeader(LoginInfo);
                        IsLogged = true;

                        if (LoginInfo.Result == RDMOLoginResult.GracePeriod)
                        {
                            UIService.ShowMessage(MsgResources.YourRemoteDesktopManagerOnlineSubscriptionIsExpiredYouAreInGracePeriod);
                        }
                    }
                    break;

                case RDMOLoginResult.LicenseIsDisabled:
                    UIService.ShowRDMOExpiredSubscriptionMessage(MsgResources.YourRemoteDesktopManagerOnlineDataSourceIsDisabled);
                    throw new UserCancelConnectionException();

                case RDMOLoginResult.LicenseIsExpiredOnlyOwnerCanConnect:
                    UIService.ShowRDMOExpiredSubscriptionMessage(MsgResources.YourRemoteDesktopManagerOnlineDataSourceSubscriptionIsExpiredOnlyTheOwnerCanConnect);
                    throw new UserCancelConnectionException();

                case RDMOLoginResult.InvalidLicense:
                    IsLogged = false;
                    UIService.ShowErrorMessage(MsgResources.TheCurrentDataSourceSubscriptionIsInvalid, false);
                    throw new UserCancelConnectionException();

                case RDMOLoginResult.TooManyUsersForLicense:
                    IsLogged = false;
                    UIService.ShowErrorMessage(MsgResources.TooManyUsersConfiguredForTheCurrentRemoteDesktopManagerOnlineSubscription, false);
                    throw new UserCancelConnectionException();

                case RDMOLoginResult.UserIsDisabled:
                    IsLogged = false;
                    UIService.ShowErrorMessage(MsgResources.TheUserIsDisabled, false);
                    throw new ActionFailedRetryException();

                case RDMOLoginResult.UserIsLockedOut:
                    IsLogged = false;
                    UIService.ShowErrorMessage(MsgResources.TheUserIsLocked, false);
                    throw new ActionFailedRetryException();

                case RDMOLoginResult.UserNameNotFound:
                    UIService.ShowErrorMessage(MsgResources.TheUserIsNotFound, false);
                    IsLogged = false;
                    throw new ActionFailedRetryException();

                case RDMOLoginResult.UserNotApproved:
                    IsLogged = false;
                    UIService.ShowErrorMessage(MsgResources.TheUserIsNotApproved, false);
                    throw new ActionFailedRetryException();

                case RDMOLoginResult.DataSourceNotFound:
                    IsLogged = false;
                    UIService.ShowErrorMessage(MsgResources.InvalidOrDeletedDataSource, false);
                    throw new UserCancelConnectionException();

                default:
                    IsLogged = false;
                    UIService.ShowErrorMessage(MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials, false);
                    throw new ActionFailedRetryException();

            }
        }

        /// <summary>
        /// Besides the base logoff, the client's web state is reset; the client instance itself is
        /// kept.
        /// </summary>
        public override void Logoff(bool resetCredentials = true)
        {
            base.Logoff(resetCredentials);
            IsLogged = false;
            Client.ResetWebClient();
        }

        /// <summary>
        /// Moves the stored timestamp one tick past DateTime.MinValue, so the next UpdateFile asks
        /// for the file as modified since nearly the earliest possible time.
        /// </summary>
        public void ResetFileDateTime()
        {
            DevolutionOnlineDriveFileDateTime = new DateTime(1);
        }

        /// <summary>
        /// Replaces the whole remote and local file with the given connections; inside a batch Save
        /// only returns true.
        /// </summary>
        public override bool? RestoreConnections(Connection[] connections)
        {
            List<Connection> list = new List<Connection>(connections);
            return Save(list);
        }


        /// <summary>
        /// On an IOException the user may retry once: after a 1000 pause DoSaveConnection runs
        /// again, and a second failure propagates. Answering No rethrows the first exception.
        /// </summary>
        public override bool? SaveConnection(Connection connection)
        {
            using (DebugStopwatchManager.Create("DaldevelOnlineDriveConnectionDataSource.SaveConnection", true))
            {
                try
                {
                    return DoSaveConnection(connection);
                }
                catch (IOException)
                {
                    if (UIService.ShowYesNoQuestionMessage(MsgResources.UnableToSaveLockedByAnotherProcess) == System.Windows.Forms.DialogResult.Yes)
                    {
                        UIService.Sleep(1000);

                        return DoSaveConnection(connection);
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// Outside a batch the list is reloaded through GetConnections, which refreshes from the
        /// remote file, so the change merges into the latest version.
        /// </summary>
        private bool? DoSaveConnection(Connection connection)
        {
            LogManager.LogDebug("DaldevelOnlineDriveConnectionDataSource.DoSaveConnection()", DebugLevel.DataSource);

            List<Connection> list;
            if (IsInBatch)
            {
                list = BatchConnections;
            }
            else
            {
                list = GetConnections().ToList();
            }

            //Remove the saved connection
            DoRemove(list, connection);
            // Removing before adding makes a save of an existing connection replace it instead of
            // creating a duplicate.
            DoAdd(list, connection);

            return Save(list);
        }

        #region FileSystemWatcher stuff

        /// <summary>
        /// Any LastWrite on the local file lands here, including writes from UpdateFile and Save,
        /// so downloads and saves both refresh the view.
        /// </summary>
        void onFileChanged(object sender, FileSystemEventArgs e)
        {
            LogManager.LogDebug("onFileChanged(object sender, FileSystemEventArgs e)", DebugLevel.DataSource);
            fileSystemWatcher.EnableRaisingEvents = false;

            // If another data source is active, events stay disabled until the next WatchFile call
            // turns them back on.
            if (ConnectionManager.DataSource != this)
            {
                return;
            }

            // Going online, refreshing and re-enabling events run through ThreadManager.Invoke,
            // and events are re-enabled only after the refresh.
            ThreadManager.Invoke(() =>
            {
                OfflineManager.GoOnline();
                RefreshView();

                fileSystemWatcher.EnableRaisingEvents = true;

            }, false);
        }

        /// <summary>
        /// Does nothing while events are enabled, so the file first watched stays watched until
        /// events are turned off.
        /// </summary>
        private void WatchFile(string file)
        {
            if (fileSystemWatcher.EnableRaisingEvents)
            {
                return;
            }

            LogManager.LogDebug("WatchFile(string file)", DebugLevel.DataSource);

            fileSystemWatcher.Filter = Path.GetFileName(file);
            fileSystemWatcher.Path = Path.GetDirectoryName(file);
            fileSystemWatcher.NotifyFilter = NotifyFilters.LastWrite;
            // Removing before adding keeps the handler attached once even when WatchFile runs many
            // times.
            fileSystemWatcher.Changed -= onFileChanged;
            fileSystemWatcher.Changed += onFileChanged;

            if (fileSystemWatcher.Path == null)
            {
                return;
            }

            // Events are turned on only if the directory exists, since a watcher cannot watch a
            // missing folder.
            fileSystemWatcher.EnableRaisingEvents = Directory.Exists(fileSystemWatcher.Path);
        }

        #endregion FileSystemWatcher stuff

        #region Read

        /// <summary>
        /// Parses the local copy with the base class ReadXml; the remote file is not touched here.
        /// </summary>
        private Connection[] ReadXmlFile()
        {
            string xml = ReadFileToString();

            return ReadXml(xml);
        }

        private string ReadFileToString()
        {
            return FileUtils.ReadAllText(FullFileName);
        }

        /// <summary>
        /// A true result means the response must be ignored: an empty body, or one containing
        /// either of the two connection-error texts. Example: a 200 response whose body contains
        /// "The remote name could not be resolved" returns true, and UpdateFile keeps the old local
        /// file. A null response or an exception while reading the body returns false.
        /// </summary>
        private bool ValidateDaldevelOnlineResponse(ModifiedSinceResponse response)
        {
            using (DebugStopwatchManager.Create("ValidateDaldevelOnlineResponse", true))
            {
                if (response == null)
                {
                    return false;
                }

                try
                {
                    string text = response.Body;

                    if (string.IsNullOrEmpty(text))
                    {
                        PrintResponse(response);
                        return true;
                    }

                    if (text.Contains("The underlying connection was closed") || text.Contains("The remote name could not be resolved"))
                    {
                        PrintResponse(response);
                        return true;
                    }
                }
                catch (Exception e)
                {
                    LogManager.LogSilentError(e);
                }

                return false;
            }
        }

        /// <summary>
        /// Logs only at the DataSource debug level; the body is logged only when the response holds
        /// bytes.
        /// </summary>
        private void PrintResponse(ModifiedSinceResponse response)
        {
            if (!OptionManager.Options.IsDebugLevel(DebugLevel.DataSource))
            {
                return;
            }

            LogManager.LogDebug("HTTP Response StatusCode: " + response.StatusCode, DebugLevel.DataSource);

            if (ArrayUtils.IsNullOrEmpty(response.ByteArray))
            {
                return;
            }

            LogManager.LogDebug("HTTP Response: " + (response.Body ?? "(null)"), DebugLevel.DataSource);
            return;
        }
        #endregion Read

        /// <summary>
        /// urlWasCached is taken before DaldevelDriveFileUrl is read, because that read may fetch
        /// and cache a new URL.
        /// </summary>
        void UpdateFile()
        {
            bool urlWasCached = !string.IsNullOrEmpty(daldevelDriveFileUrl);

            if (string.IsNullOrEmpty(DaldevelDriveFileUrl))
            {
                // No URL means no internet, no login or a failed lookup; in each case the source
                // goes offline.
                OfflineManager.GoOffline(this, true);
                return;
            }

            ModifiedSinceResponse response = WebBrowserManager.ReadBytesFromWebIfModifiedSince(DaldevelDriveFileUrl, DevolutionOnlineDriveFileDateTime);

            if (response == null)
            {
                // A null response clears the cached URL so the next call asks the client for a
                // fresh one.
                daldevelDriveFileUrl = null;
                return;
            }

            switch (response.StatusCode)
            {
                case HttpStatusCode.NotModified:
                    return;

                // A 403 with a URL taken from the cache triggers one retry with a newly fetched
                // URL. The retry starts with urlWasCached false, so a second 403 ends there.
                // Example: an expired cached URL gives 403, is cleared, and the retry fetches a
                // new URL and downloads.
                case HttpStatusCode.Forbidden:
                    daldevelDriveFileUrl = null;
                    if (urlWasCached)
                    {
                        UpdateFile();
                    }
                    return;

                case HttpStatusCode.OK:
                    {
                        if (ArrayUtils.IsNullOrEmpty(response.ByteArray))
                        {
                            return;
                        }

                        if (ValidateDaldevelOnlineResponse(response))
                        {
                            return;
                        }

                        // The timestamp is saved only after the response passed the checks above,
                        // so a rejected body never advances it.
                        this.DevolutionOnlineDriveFileDateTime = response.LastModified;
                        LogManager.LogDebug(string.Format("{0}:{1}", Task.CurrentId, response.LastModified), DebugLevel.DataSource);

                        // The instance registered with the same ID may be another object, so its
                        // timestamp is updated too and options are saved so the value persists.
                        DaldevelOnlineDriveConnectionDataSource ds = DataSourceManager.DataSources.FirstOrDefault(p => p.ID == this.ID) as DaldevelOnlineDriveConnectionDataSource;
                        if (ds != null)
                        {
                            ds.DevolutionOnlineDriveFileDateTime = response.LastModified;
                            OptionManager.SaveOptions(true);
                        }

                        // Writing the local copy fires the watcher and so refreshes the view.
                        lock (fileWriteLock)
                        {
                            File.WriteAllBytes(this.FullFileName, response.ByteArray);
                        }

                        return;
                    }

                default:
                    {
                        PrintResponse(response);
                        return;
                    }
            }
        }

        #region Write

        /// <summary>
        /// Serializes writes of the local file between the polling task and the save path.
        /// </summary>
        private readonly object fileWriteLock = new object();

        /// <summary>
        /// In a batch nothing is written and true is returned. An empty XML result returns false
        /// with no write. The upload runs first and its result is not checked, so the local file is
        /// written even when the upload failed or the source went offline.
        /// </summary>
        private bool Save(List<Connection> connections)
        {
            if (IsInBatch)
            {
                return true;
            }

            string xml = WriteXml(connections.ToArray());

            if (string.IsNullOrEmpty(xml))
            {
                return false;
            }

            SaveFileStreamToWeb(xml);

            string directory = Path.GetDirectoryName(FullFileName);
            // A missing local folder is reported to the user, and false is returned after the
            // upload attempt.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                UIService.ShowErrorMessage(MsgResources.UnableToSaveTheFileDirectoryDoesNotExistCrLfCrLf + directory, false);
                return false;
            }

            lock (fileWriteLock)
            {
                File.WriteAllText(this.FullFileName, xml);
            }

            return true;
        }

        /// <summary>
        /// Empty XML or offline mode returns true without uploading.
        /// </summary>
        private bool SaveFileStreamToWeb(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return true;
            }

            if (OfflineManager.IsOffline)
            {
                return true;
            }

            bool urlWasCached = !string.IsNullOrEmpty(daldevelDriveFileUrl);

            try
            {
                SaveFileStreamToWebItem(xml);
                return true;
            }
            catch (Microsoft.Azure.Storage.StorageException ex)
            {
                var r = LogManager.LogSilentError(ex);
                // An EntityAlreadyExists error on a cached URL clears it and retries once with a
                // fresh one; the retry sees urlWasCached false, so it cannot repeat.
                if (urlWasCached && ex.RequestInformation?.ExtendedErrorInformation?.ErrorCode == "EntityAlreadyExists")
                {
                    daldevelDriveFileUrl = null;
                    return SaveFileStreamToWeb(xml);
                }

                // Every other failure takes the source offline and returns false.
                OfflineManager.GoOffline(this, true);
                return false;
            }
            catch (Exception ex)
            {
                OfflineManager.GoOffline(this, true);
                var result = LogManager.LogSilentError(ex);
                return false;
            }
        }

        /// <summary>
        /// Uploads through the current drive URL and closes the stream the upload returns, if any.
        /// </summary>
        private void SaveFileStreamToWebItem(string xml)
        {
            var file = WebBrowserManager.SaveFileStreamToWeb(this.DaldevelDriveFileUrl, xml);
            file?.Close();
        }

        #endregion Write

        /// <summary>
        /// Sets the default settings.
        /// </summary>
        public override void SetDefaultSettings()
        {
            base.SetDefaultSettings();

            // Defaults only fill empty values, so a name or file name the user chose is kept.
            if (string.IsNullOrEmpty(Name))
            {
                Name = UIResources.lblDaldevelOnlineDrive;
            }

            if (string.IsNullOrEmpty(FileName))
            {
                FileName = "Drive_Connections.xml";
            }
        }

        /// <summary>
        /// Follows the XmlSerializer ShouldSerialize pattern for Server. Example: a null backing
        /// field or one equal to DefaultServer returns false, so the element is left out.
        /// </summary>
        public bool ShouldSerializeServer()
        {
            if (!string.IsNullOrEmpty(server))
            {
                return Server != DefaultServer;
            }

            return false;
        }

        private void WatchDrive()
        {
            // While going online the method reschedules itself through ThreadManager.Push with a
            // 100 delay instead of starting a task now.
            if (IsGoingOnline)
            {
                ThreadManager.Push(WatchDrive, 100);
                return;
            }

            if (IsOffline)
            {
                return;
            }

            // Any earlier polling task is cancelled so only the newest one keeps polling.
            if (tokenSource != null)
            {
                LogManager.LogDebug("Cancel Drive Thread", DebugLevel.DataSource);
                tokenSource.Cancel();
            }

            tokenSource = new CancellationTokenSource();

            // The interval is clamped to at least 60 seconds: 30 gives 60, 120 stays 120.
            int waiting = AutoRefreshInterval < 60 ? 60 : AutoRefreshInterval;

            var cancellationToken = tokenSource.Token;
            this.driveWatchTask = Task.Factory.StartNew(() =>
           {
               LogManager.LogDebug(string.Format("{0}:Drive_Thread", Task.CurrentId), DebugLevel.DataSource);

               try
               {
                   while (true)
                   {
                       UpdateFile();

                       LogManager.LogDebug(string.Format("{0}:Waiting...", Task.CurrentId), DebugLevel.DataSource);
                       // The loop ends once another data source becomes active, so a source that
                       // is not shown stops downloading.
                       if (DataSourceManager.DataSource != null)
                       {
                           if (DataSourceManager.DataSource.ID != this.ID)
                           {
                               return;
                           }
                       }

                       // Waiting in one-second steps lets a cancel take effect within about a
                       // second instead of after the whole interval.
                       for (Int32 i = 0; i < waiting; i++)
                       {
                           if (cancellationToken.IsCancellationRequested)
                           {
                               LogManager.LogDebug(string.Format("{0}:Drive Thread...Canceled", Task.CurrentId), DebugLevel.DataSource);
                               this.driveWatchTask = null;
                               return;
                           }

                           Thread.Sleep(1000);
                       }
                   }

               }
               catch (Exception ex)
               {
                   LogManager.LogDebug(string.Format("{0}:Drive_Thread", Task.CurrentId), DebugLevel.DataSource);
                   // An exception ends the loop; clearing the cached URL makes the next attempt
                   // look it up again.
                   this.daldevelDriveFileUrl = null;
                   var result = LogManager.LogSilentError(ex);
               }
           }, cancellationToken).ContinueWith(task =>
            {
                // The continuation decides whether to restart: it clears driveWatchTask when
                // cancelled or when another source is active, leaves it set when offline, and
                // otherwise starts a new WatchDrive through ThreadManager.
                if (cancellationToken.IsCancellationRequested)
                {
                    this.driveWatchTask = null;
                    return;
                }

                if (DataSourceManager.DataSource != null)
                {
                    if (DataSourceManager.DataSource.ID != this.ID)
                    {
                        this.driveWatchTask = null;
                        return;
                    }
                }

                if (IsOffline)
                {
                    LogManager.LogDebug(string.Format("{0}:Is Offline", Task.CurrentId), DebugLevel.DataSource);
                    return;
                }

                LogManager.LogDebug(string.Format("{0} Restarting Task", Task.CurrentId), DebugLevel.DataSource);

                ThreadManager.Invoke(this.WatchDrive, false);
            }, cancellationToken);

        }

        #region SecondPasswordOptions

        /// <summary>
        /// Null or empty values pass through unchanged. Other values are decrypted with SecondPass
        /// and a fixed salt; SecondPassEncrypt must use the same pair for values to round-trip.
        /// </summary>
        protected override string SecondPassDecrypt(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return EncryptionManager.DecryptWithSalt(value, SecondPass, Guid.Empty.ToString());
        }

        protected override string SecondPassEncrypt(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return EncryptionManager.EncryptWithSalt(value, SecondPass, Guid.Empty.ToString());
        }

        /// <summary>
        /// Shared key for both second-pass methods; changing it leaves values encrypted earlier
        /// unreadable.
        /// </summary>
        private static string SecondPass
        {
            get
            {
                return "d@ft3u7Uz984zu@nfS7RztG5gvRw9&R6wHW&2ruqhPc$nZg9Fv^gd7xa^L.W^woLhjv8kNN@3v&aXs@7tt_RfPFX$4Gv7sSnXBp_faqS&UTEs_b6uMF_Yr*y3aA7B9*W";
            }
        }

        #endregion SecondPasswordOptions

        /// <summary>
        /// Going offline cancels polling; going online starts it again, and WatchDrive cancels any
        /// leftover token itself.
        /// </summary>
        protected override void OfflineChanged()
        {
            if (IsOffline)
            {
                if (tokenSource != null)
                {
                    tokenSource.Cancel();
                }
            }
            else
            {
                WatchDrive();
            }
        }


        /// <summary>
        /// Login runs on a background task while the authentication window is shown modally on the
        /// calling thread. A faulted task or a dialog not closed with OK locks the source.
        /// Otherwise task.Result waits for the login, and only a Success result unlocks. The return
        /// value is always !IsLocked, so true means unlocked.
        /// </summary>
        public bool LegacyUnlock()
        {
            var context = CloudManager.CreateAuthenticationContext();
            var client = new CloudWebClient(context);

            var cts = new CancellationTokenSource();
            var task = Task.Run(() =>
            {
                return client.Login(parameters: new RDMOLoginParameters(), context: context, authenticate: true);
            }, cts.Token);

            var dialogResult = (context.Browser as LucidDecorator)?.AuthenticationWindow?.ShowDialog();
            if (task.IsFaulted)
            {
                LogManager.LogError(task.Exception);
                IsLocked = true;
                return !IsLocked;
            }

            else if (dialogResult == null || dialogResult != System.Windows.Forms.DialogResult.OK)
            {
                cts.Cancel();
                IsLocked = true;
                return !IsLocked;
            }
            else
            {
                RDMOLoginEntity result = task.Result?.Data;

                if (result == null)
                {
                    IsLocked = true;
                    return !IsLocked;
                }
                else
                {
                    IsLocked = result.Result != RDMOLoginResult.Success;
                    return !IsLocked;
                }
            }
        }

        public override bool Unlock()
        {
            // While offline the source is unlocked without authentication, and unlocking is handed
            // to the application through Functions.DelegateUnlockToApplication.
            if (OfflineManager.IsOffline)
            {
                this.IsLocked = false;
                Functions.DelegateUnlockToApplication = true;
                return true;
            }

            if (OptionManager.Options.UseLegacyLoginMethod)
            {
                return LegacyUnlock();
            }
            else
            {
                var context = CloudManager.CreateAuthenticationContext();
                var client = new CloudWebClient(context);
                var parameters = new RDMOLoginParameters();

                // ForcePrompt makes authentication prompt the user even if a session exists.
                context.ForcePrompt = true;
                var authToken = new Daldevel.RemoteDesktopManager.Business.WebAuthentication.WebAuthentication(context);
                RDMOLoginEntity loginInfo = null;

                try
                {
                    var credentials = authToken.Authenticate();

                    // No credentials, any exception, or a missing login result keeps the source
                    // locked.
                    if (credentials != null)
                    {
                        client.DaldevelLoginCredentials = credentials;

                        loginInfo = client.Login(parameters)?.Data;
                    }
                    else
                    {
                        IsLocked = true;
                        return !IsLocked;
                    }
                }
                catch (Exception e)
                {
                    LogManager.LogError(e);
                    IsLocked = true;
                    return !IsLocked;
                }

                if (loginInfo == null)
                {
                    IsLocked = true;
                    return !IsLocked;
                }
                else
                {
                    // Only Success unlocks; GracePeriod, accepted by Login, keeps the source
                    // locked here.
                    IsLocked = loginInfo.Result != RDMOLoginResult.Success;
                    return !IsLocked;
                }
            }
        }


    }
    #endregion Methods
}
