/*
 * Stores connections for a data source either in a Dropbox file or in a file under a local folder,
 * chosen by Mode. In cloud mode, GetConnections checks the access token and asks for a new one if
 * needed. It downloads the file into the data source directory only when the server copy is newer,
 * then parses the local copy. Saving writes XML locally and then uploads it with overwrite; a
 * failed upload leaves the list in a buffer that Tick retries. Between BeginBatch and EndBatch,
 * saves collect in BatchConnections, and EndBatch merges them into a fresh read before one save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using Core;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Dropbox.Api;
using Dropbox.Api.Files;
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    [XmlSerializerAssembly("Services.XmlSerializers")]
    public class DropBoxConnectionDataSource : BaseXmlConnectionDataSource
    {
        /// <summary>
        /// Encrypted form of Password; the XML serializer writes this, while Password itself is
        /// ignored. The constructor does not set it, so it stays null until Password is assigned,
        /// which the getter treats like empty.
        /// </summary>
        public string SafePassword { get; set; }

        [DefaultValue("")]
        public string SafeUserToken { get; set; }

        [DefaultValue("")]
        public string SafeUserSecret { get; set; }

        [DefaultValue("")]
        public string Email { get; set; }

        [DefaultValue("")]
        public string FileName { get; set; }

        [DefaultValue("")]
        public string Directory { get; set; }

        [DefaultValue("")]
        public string LocalPath { get; set; }
      
        /// <summary>
        /// Working list for batch mode: BeginBatch fills it with a snapshot of the stored
        /// connections. While IsInBatch is true, SaveConnection appends to it and DeleteConnection
        /// removes from it; EndBatch then writes it.
        /// </summary>
        List<Connection> BatchConnections { get; set; }


        /// <summary>
        /// Plain view over SafeUserToken: null or empty maps to empty in both directions without
        /// calling the encryption. Any other value goes through EncryptBasic or DecryptBasic with
        /// the key from EncryptionMachineKey.
        /// </summary>
        [XmlIgnore]
        public string UserToken
        {
            get
            {
                return string.IsNullOrEmpty(this.SafeUserToken) ? string.Empty : EncryptionManager.DecryptBasic(this.SafeUserToken, this.EncryptionMachineKey());
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.SafeUserToken = string.Empty;
                    return;
                }
                this.SafeUserToken = EncryptionManager.EncryptBasic(value, this.EncryptionMachineKey());
            }
        }

        /// <summary>
        /// Same scheme as UserToken, over SafeUserSecret.
        /// </summary>
        [XmlIgnore]
        public string UserSecret
        {
            get
            {
                return string.IsNullOrEmpty(this.SafeUserSecret) ? string.Empty : EncryptionManager.DecryptBasic(this.SafeUserSecret, this.EncryptionMachineKey());
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.SafeUserSecret = string.Empty;
                    return;
                }
                this.SafeUserSecret = EncryptionManager.EncryptBasic(value, this.EncryptionMachineKey());
            }
        }

        /// <summary>
        /// Same scheme as UserToken, over SafePassword; ClearCredentials and Assign write through
        /// this setter.
        /// </summary>
        [XmlIgnore]
        public string Password
        {
            get
            {
                return string.IsNullOrEmpty(this.SafePassword) ? string.Empty : EncryptionManager.DecryptBasic(this.SafePassword, this.EncryptionMachineKey());
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.SafePassword = string.Empty;
                    return;
                }
                this.SafePassword = EncryptionManager.EncryptBasic(value, this.EncryptionMachineKey());
            }
        }

        [DefaultValue(DropboxMode.Cloud)]
        public DropboxMode Mode { get; set; }

        /// <summary>
        /// Locking is offered only when DisableLock is false and at least one of MasterKey or
        /// UnlockString holds text.
        /// </summary>
        public override bool AllowLock
        {
            get
            {
                return !DisableLock && (!Daldevel.Utils.StringUtils.IsNullOrEmpty(MasterKey) || !Daldevel.Utils.StringUtils.IsNullOrEmpty(UnlockString));
            }
        }

        [DefaultValue(false)]
        public bool AllowRetry { get; set; }

        public override DataSourceType DataSourceType
        {
            get { return DataSourceType.Dropbox; }
        }

        public override DataSourceUsage DataSourceUsage
        {
            get { return DataSourceUsage.ReadWrite; }
        }

        public override IImage DashboardImageLarge
        {
            get { return ImageResources.DashboardDropBoxLarge; }
        }

        public override IImage ImageLarge
        {
            get { return ImageResources.DataSourceDropBoxLarge; }
        }

        public override IImage ImageSmall
        {
            get { return ImageResources.DataSourceDropBoxSmall; }
        }

        [DefaultValue(true)]
        public bool UseCurrentDropBoxSession { get; set; }

        [DefaultValue(false)]
        public bool UseExpect100Continue { get; set; }

        [DefaultValue(false)]
        public bool ManualAuthentication { get; set; }

        [DefaultValue(false)]
        public bool ForceSsl3 { get; set; }

        public override bool SupportMasterKey { get { return true;  } }

        public override bool SupportOfflineMode
        {
            get { return true; }
        }

        public override string SvgName
        {
            get { return SvgNames.DropBox; }
        }

        public override string TypeName
        {
            get { return "Dropbox"; }
        }

        public DropBoxConnectionDataSource()
        {
            // Setting UserToken and UserSecret to empty goes through their setters, so
            // SafeUserToken and SafeUserSecret become empty rather than null.
            BatchConnections = new List<Connection>();
            Email = string.Empty;
            FileName = string.Empty;
            Directory = string.Empty;
            LocalPath = string.Empty;
            UserToken = string.Empty;
            UserSecret = string.Empty;
            AutoRefreshInterval = 300;
            UseCurrentDropBoxSession = true;
            ManualAuthentication = false;
            UseExpect100Continue = false;
            ForceSsl3 = false;
        }

        /// <summary>
        /// Obtains a token for the DropBoxManager application key by asking UIService;
        /// EnsureValidAccessToken treats an empty result as the user cancelling.
        /// </summary>
        public static string GetAccessToken()
        {
            return GetDropboxAccessToken(DropBoxManager.ApiKey);
        }

        public static string GetDropboxAccessToken(string appKey)
        {
            return UIService.GetDropboxAccessToken(appKey);
        }

        /// <summary>
        /// Returns false for an empty token or when the current account lookup yields null. An
        /// AggregateException is flattened into its inner exceptions. If one of them is a
        /// WebException it is logged and the caught exception is rethrown, so network failures
        /// reach the caller. Every other failure counts as an invalid token.
        /// </summary>
        public static bool ValidateAccessToken(string accessToken)
        {
            try
            {
                if (string.IsNullOrEmpty(accessToken))
                {
                    return false;
                }

                // Result blocks until the account request finishes; a faulted request surfaces
                // here as an AggregateException.
                if (DropBoxManager.GetDropBoxClient(accessToken).Users.GetCurrentAccountAsync().Result == null)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                var exceptions = new List<Exception>();
                var aggregateException = ex as AggregateException;

                if (aggregateException != null)
                {
                    exceptions.AddRange(aggregateException.Flatten().InnerExceptions);
                }
                else
                {
                    exceptions.Add(ex);
                }

                foreach (var exception in exceptions)
                {
                    if (exception is WebException)
                    {
                        LogManager.LogSilentError(exception);
                        // throw rethrows ex, which may be the whole AggregateException rather than
                        // the WebException found inside it.
                        throw;
                    }
                }
            }

            return false;
        }

        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            var source = dataSource as DropBoxConnectionDataSource;

            // Only the base copy happens when the other data source is not a Dropbox one.
            if (source == null)
            {
                return;
            }

            source.FileName = this.FileName;
            source.Email = this.Email;
            source.AlwaysAskForPassword = this.AlwaysAskForPassword;
            source.AllowRetry = this.AllowRetry;
            source.Password = this.Password;
            source.Directory = this.Directory;
            source.UserSecret = this.UserSecret;
            source.UserToken = this.UserToken;
            source.UseCurrentDropBoxSession = this.UseCurrentDropBoxSession;
            source.Mode = this.Mode;
            source.LocalPath = LocalPath;
        }

        public override void BeginBatch()
        {
            // IsInBatch is checked before the base call, so the snapshot is taken only when no
            // batch was active yet and nested calls keep the list being built.
            if (!IsInBatch)
            {
                var connections = this.GetConnections();
                BatchConnections.Clear();
                BatchConnections.AddRange(connections);
            }

            base.BeginBatch();
        }

        public override void ClearCredentials()
        {
            base.ClearCredentials();
            this.Password = string.Empty;
            this.Email = string.Empty;
        }

        public override bool DeleteConnection(Connection connection)
        {
            List<Connection> conList;

            // In batch mode the connection is removed from BatchConnections and that list is saved
            // at once. Otherwise a fresh read is copied, the connection removed and the result
            // saved; an empty or null read starts from an empty list.
            if (IsInBatch)
            {
                conList = this.BatchConnections;
            }
            else
            {
                conList = new List<Connection>();

                var connections = GetConnections();

                if (!ArrayUtils.IsNullOrEmpty(connections))
                {
                    conList.AddRange(connections);
                }
            }

            BaseConnectionDataSource.DoRemove(conList, connection);

            return this.SaveConnections(conList, true);
        }

        public override void EndBatch()
        {
            // The base call runs first so IsInBatch reflects the closing of this level; only when
            // no batch remains is the collected list merged with a fresh read and saved.
            base.EndBatch();

            if (!IsInBatch)
            {
                this.SaveConnections(this.BatchConnections);
            }
        }

        public override Connection[] GetConnections()
        {
            if (Mode == DropboxMode.LocalPath)
            {
                // Directory loses its leading backslashes before joining, so LocalPath, Directory
                // and FileName are combined in that order; variables are expanded last. A missing
                // file yields an empty array rather than an error.
                var path = FileUtils.Combine(LocalPath, Directory.TrimStart('\\'));
                path = FileUtils.Combine(path, FileName);
                path = VariableManager.ExpandVariables(path);

                if (!File.Exists(path))
                {
                    return new Connection[0];
                }

                var content = FileUtils.ReadAllText(path);

                try
                {
                    return this.ReadContent(content);
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex);

                    // Deserialization failures also show the raw file text in a warning; every
                    // exception is still rethrown after logging.
                    if (ex is XmlDeserializationException)
                    {
                        UIService.ShowWarningMessage(MsgResources.UnableToDeserializeTheDropboxContentCrLfX + content);
                    }

                    throw;
                }
            }
            else
            {
                // No internet connection raises a plain exception outside the try, so it is not
                // turned into TryGoOfflineException.
                if (!BusinessManager.ApplicationService.IsInternetConnected)
                {
                    throw new Exception(MsgResources.InternetIsNotAvailable);
                }

                try
                {
                    EnsureValidAccessToken();

                    var client = DropBoxManager.GetDropBoxClient(UserToken);
                    // Dropbox paths use forward slashes from the root. Example: Directory "Team"
                    // and FileName "a.rdm" give "Team\a.rdm", then "Team/a.rdm", then
                    // "/Team/a.rdm". An empty Directory gives "/a.rdm".
                    var path = Path.Combine(Directory, FileName).Replace("\\", "/");
                    if (!path.StartsWith("/"))
                    {
                        path = "/" + path;
                    }

                    var serverModifiedDate = GetServerModifiedDate(client, path);

                    // When the server copy is not newer, the previously downloaded file is parsed
                    // instead of downloading again.
                    if (!IsRefreshNeeded(serverModifiedDate))
                    {
                        return this.ReadFileContent(FileUtils.Combine(FileManager.GetDataSourceDirectory(this), this.FileName));
                    }

                    var data = client.Files.DownloadAsync(path).Result.GetContentAsByteArrayAsync().Result;
                    File.WriteAllBytes(FileUtils.Combine(FileManager.GetDataSourceDirectory(this), this.FileName), data);
                    // Recorded only after the download is written, so a failed download leaves the
                    // next call still refreshing.
                    lastServerModifiedDate = serverModifiedDate;
                    return this.ReadFileContent(FileUtils.Combine(FileManager.GetDataSourceDirectory(this), this.FileName));
                }
                catch (Exception ex)
                {
                    var exceptions = new List<Exception>();
                    var aggregateException = ex as AggregateException;

                    if (aggregateException != null)
                    {
                        exceptions.AddRange(aggregateException.Flatten().InnerExceptions);
                    }
                    else
                    {
                        exceptions.Add(ex);
                    }

                    // A metadata error from the Dropbox API, raised by GetServerModifiedDate when
                    // the path lookup fails, yields an empty list. Any other failure is logged and
                    // reported as TryGoOfflineException.
                    foreach (var innerEx in exceptions)
                    {
                        if (innerEx is ApiException<Dropbox.Api.Files.GetMetadataError>)
                        {
                            return new Connection[0];
                        }
                    }
                    LogManager.LogDebug(ex);
                    throw new TryGoOfflineException();
                }
            }
        }

        /// <summary>
        /// Reads the copy kept in the current data source directory, timed by a debug stopwatch,
        /// without contacting Dropbox.
        /// </summary>
        public override IEnumerable<Connection> LoadConnectionsFromCustomOfflineFile()
        {
            using (var t = DebugStopwatchManager.Create("DropBoxConnectionDataSource", true, ProfilerLevel.Data))
            {
                return LoadData();
            }
        }

        public override bool? SaveConnection(Connection connection)
        {
            // In batch mode the connection is only appended to BatchConnections, with no duplicate
            // check here. Otherwise the current list is read, DoRemove drops the matching entry,
            // the connection is appended and the whole list saved. A null connection saves the
            // list as read.
            if (IsInBatch)
            {
                BatchConnections.Add(connection);
                return true;
            }
            else
            {
                var conList = new List<Connection>();
                var connections = GetConnections();

                if (!ArrayUtils.IsNullOrEmpty(connections))
                {
                    conList.AddRange(connections);
                }

                if (connection != null)
                {
                    BaseConnectionDataSource.DoRemove(conList, connection);
                    conList.Add(connection);
                }

                return this.SaveConnections(conList, true);
            }
        }

        /// <summary>
        /// Connections whose upload failed, waiting for the next Tick; null when nothing is
        /// pending.
        /// </summary>
        Connection[] buffer = null;

        public void SaveConnectionBuffer()
        {
            if (buffer == null)
            {
                return;
            }

            var conList = buffer.ToList();
            // The buffer is cleared before saving, so a save that fails again refills it through
            // BufferConnections.
            buffer = null;
            var retval = this.SaveConnections(conList, true);
        }

        /// <summary>
        /// Merges the given connections into a fresh read, replacing each matching entry, then
        /// saves; EndBatch passes BatchConnections here.
        /// </summary>
        public bool? SaveConnections(List<Connection> connectionList)
        {
            var conList = new List<Connection>();
            var connections = GetConnections();

            if (!ArrayUtils.IsNullOrEmpty(connections))
            {
                conList.AddRange(connections);
            }

            if (connectionList.Count > 0)
            {
                foreach (var connection in connectionList)
                {
                    BaseConnectionDataSource.DoRemove(conList, connection);
                    conList.Add(connection);
                }
            }

            return this.SaveConnections(conList, true);
        }

        private bool SaveConnections(List<Connection> conList, bool forceSave)
        {
            // Local mode writes straight to the joined local path; cloud mode writes a local copy
            // and uploads it.
            if (Mode == DropboxMode.LocalPath)
            {
                var path = FileUtils.Combine(LocalPath, Directory.TrimStart('\\'));
                path = FileUtils.Combine(path, FileName);
                path = VariableManager.ExpandVariables(path);

                var dir = Path.GetDirectoryName(path);

                // A missing target folder is shown to the user and the save returns false; a path
                // with no folder part skips this check.
                if (!string.IsNullOrEmpty(dir))
                {
                    if (!System.IO.Directory.Exists(dir))
                    {
                        UIService.ShowErrorMessage(MsgResources.UnableToSaveTheFileDirectoryDoesNotExistCrLfCrLf + dir);
                        return false;
                    }
                }

                var data = this.WriteXml(conList.ToArray());
                // An empty serialization result ends the save with false.
                if (string.IsNullOrEmpty(data))
                {
                    return false;
                }

                // Up to five write attempts with a 250 ms pause after each failure, about 1.25
                // seconds in all, before returning false.
                for (int i = 0; i < 5; i++)
                {
                    try
                    {
                        File.WriteAllText(path, data);
                        return true;
                    }
                    catch (Exception)
                    {
                        UIService.Sleep(250);
                    }
                }

                return false;
            }
            else
            {
                try
                {
                    var removed = BaseConnectionDataSource.DoRemove(conList, null);
                    
                    var data = this.WriteXml(conList.ToArray());
                    if (string.IsNullOrEmpty(data))
                    {
                        return false;
                    }

                    // The XML goes to the current data source directory first and that file is
                    // then streamed up, so the local copy is updated even if the upload fails.
                    File.WriteAllText(FileUtils.Combine(FileManager.CurrentDataSourceDirectory, this.FileName), data);

                    try
                    {
                        var path = Path.Combine(Directory, FileName).Replace("\\", "/");
                        if (!path.StartsWith("/"))
                        {
                            path = "/" + path;
                        }

                        var client = DropBoxManager.GetDropBoxClient(UserToken);

                        using (var fileStream = new FileStream(FileUtils.Combine(FileManager.CurrentDataSourceDirectory, this.FileName), FileMode.Open))
                        {
                            // Overwrite mode replaces the Dropbox file. Autorename is off, and the
                            // local time is sent as the client modification time. Wait blocks
                            // until the upload ends.
                            client.Files.UploadAsync(path, WriteMode.Overwrite.Instance, false, DateTime.Now, false, fileStream).Wait();
                        }
                        return true;
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogSilentError(ex);
                    }

                    // After a failed upload the list is buffered and true is returned, so callers
                    // see success while Tick retries the save.
                    return this.BufferConnections(conList, true);
                }
                catch (Exception ex)
                {
                    LogManager.LogSilentError(ex);
                    // A failure before the upload, such as during serialization or the local
                    // write, is buffered only when forceSave is set, and the result then equals
                    // forceSave.
                    return this.BufferConnections(conList, forceSave);
                }
            }
        }

        /// <summary>
        /// When forceSave is set, stores a copy of the list as the pending buffer, replacing any
        /// earlier one, and returns whether it did.
        /// </summary>
        private bool BufferConnections(List<Connection> conList, bool forceSave)
        {
            if (forceSave)
            {
                buffer = conList.ToArray();
            }

            return forceSave;
        }

        public override void SetDefaultSettings()
        {
            // Defaults used for a new data source.
            base.SetDefaultSettings();
            this.Name = "DropBox";
            this.FileName = "RDCMSources.rdm";
        }

        protected Connection[] LoadData()
        {
            var content = FileUtils.ReadAllText(FileUtils.Combine(FileManager.CurrentDataSourceDirectory, this.FileName));
            return this.ReadXml(content);
        }

        /// <summary>
        /// Parses text read from the local path. The three import extensions mark the source
        /// read-only and use the matching importer; anything else is read as XML.
        /// </summary>
        protected Connection[] ReadContent(string content)
        {
            switch (FileUtils.GetExtension(FileName))
            {
                case ".rtsz":
                    IsReadOnly = true;
                    return Importers.RoyalTSImporter.ImportFromFileContent(content);
                case ".rtsz2":
                    IsReadOnly = true;
                    return Importers.RoyalTSV2Importer.ImportFromFileContent(content);
                case ".rtsz3":
                    IsReadOnly = true;
                    return Importers.RoyalTSV3Importer.ImportFromFileContent(content);
                default:
                    return this.ReadXml(content);
            }
        }

        public override void Tick()
        {
            // Each tick runs the base work first, then retries a pending buffered save.
            base.Tick();
            this.SaveConnectionBuffer();
        }


        /// <summary>
        /// Server modification time of the last download; it stays null until the first download in
        /// this instance, so the first read always downloads.
        /// </summary>
        Nullable<DateTime> lastServerModifiedDate;

        /// <summary>
        /// Keeps the current token when it validates. Otherwise it asks for a new one and throws
        /// UserCancelConnectionException if none is given. On success it writes this data source
        /// back into the saved options so the new token persists.
        /// </summary>
        private void EnsureValidAccessToken()
        {
            if (ValidateAccessToken(UserToken))
            {
                return;
            }

            UserToken = GetAccessToken();

            if (string.IsNullOrEmpty(UserToken))
            {
                throw new UserCancelConnectionException();
            }

            UpdateDataSourceInOptions();
        }

        private void UpdateDataSourceInOptions()
        {
            // Removes the options entry with the same ID, appends this instance at the end of the
            // list, then saves the options.
            BaseConnectionDataSource currentDataSource = OptionManager.Options.DataSourceList.FirstOrDefault((BaseConnectionDataSource cds) =>
            {
                return cds.ID == this.ID;
            });
            OptionManager.Options.DataSourceList.Remove(currentDataSource);
            OptionManager.Options.DataSourceList.Add(this);

            OptionManager.SaveOptions(false);
        }

        /// <summary>
        /// Returns the ServerModified time of the file at the path, or null when the metadata is
        /// null or does not describe a file, such as a folder.
        /// </summary>
        private Nullable<DateTime> GetServerModifiedDate(DropboxClient client, string path)
        {
            var metaData = client.Files.GetMetadataAsync(path).Result;

            if (metaData == null)
            {
                return null;
            }

            var file = metaData.AsFile;

            if (file == null)
            {
                return null;
            }

            return file.ServerModified;
        }

        /// <summary>
        /// Example: with lastServerModifiedDate null the result is true. A last value of 10:00
        /// against a server value of 10:05 gives true, and 10:00 against 10:00 gives false. A null
        /// server time after a first download gives false. The token is validated again before
        /// comparing.
        /// </summary>
        private bool IsRefreshNeeded(Nullable<DateTime> serverModifiedDate)
        {
            EnsureValidAccessToken();

            if (!lastServerModifiedDate.HasValue)
            {
                return true;
            }

            if (!serverModifiedDate.HasValue)
            {
                return false;
            }

            return lastServerModifiedDate.Value < serverModifiedDate.Value;
        }

        private Connection[] ReadFileContent(string filePath)
        {
            // Files ending in ".rdm" are read as XML and leave the read-only flag unchanged. Every
            // other extension sets IsReadOnly and goes to the matching importer, or yields an
            // empty array if none matches. The comparison is exact, so ".RDM" takes the default
            // branch.
            if (Path.GetExtension(FileName) == ".rdm")
            {
                return this.ReadXml(File.ReadAllText(filePath));
            }

            IsReadOnly = true;

            switch (Path.GetExtension(FileName))
            {
                case ".rtsz":
                    return Importers.RoyalTSImporter.Import(filePath);
                case ".rtsz2":
                    return Importers.RoyalTSV2Importer.Import(filePath);
                case ".rtsz3":
                    return Importers.RoyalTSV3Importer.Import(filePath);
                default:
                    return new Connection[0];
            }
        }

        /// <summary>
        /// Fixed key used for every encrypt and decrypt of the stored credentials, so values
        /// written with it are read back with the same key.
        /// </summary>
        private string EncryptionMachineKey()
        {
            return "Dropbox_aVGh777zfkJkdDTNdC6A==";
        }
    }
}
