/*
 * Keeps all connections in one file on disk: a read loads the whole file into an array, and each
 * edit rewrites the whole list. Save and delete normally reload every connection, remove the
 * target, add any replacement and write everything back. Inside a batch they work on
 * BatchConnections instead; BeginBatch fills that list and the outermost EndBatch writes it. A
 * size and write-time snapshot taken on each text load lets HasSessionChanged detect outside
 * edits. With AutoRefresh on, a FileSystemWatcher refreshes the main view and is paused while this
 * class writes. Three specific file extensions are handed to importers and make the source
 * read-only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Importers;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

// ReSharper disable once CheckNamespace
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary> Only supports a single source </summary>
    [Serializable]
    [XmlSerializerAssembly("Services.XmlSerializers")]
    public class XmlConnectionDataSource : BaseXmlConnectionDataSource
    {
        /// <summary>
        /// Created once per instance and configured lazily by ManageWatcher on the first load with
        /// AutoRefresh on.
        /// </summary>
        private readonly FileSystemWatcher fileSystemWatcher = new FileSystemWatcher();
        /// <summary>
        /// Together with cacheFileSize, this is a snapshot taken by ProcessContents after a text
        /// load; SaveData does not update it.
        /// </summary>
        private DateTime cacheFileLastWriteTime;
        /// <summary>
        /// Zero means no text load has been snapshotted yet, and HasSessionChanged then always
        /// reports a change.
        /// </summary>
        private long cacheFileSize;
        private string fullFileName;
        /// <summary>
        /// Holds the FileName value the cached full path was resolved from; being NonSerialized, it
        /// is reset by binary deserialization, so the path is resolved again when FileName differs.
        /// </summary>
        [NonSerialized]
        private string fullFileNameSource;
        /// <summary>
        /// Live working list during a batch; SaveConnectionCore and DeleteConnection mutate it in
        /// place.
        /// </summary>
        private List<Connection> batchConnections = new List<Connection>();
        
        public XmlConnectionDataSource()
        {
        }

        public override bool AllowCustomImageDefaultValue => false;

        /// <summary>
        /// Locking needs DisableLock off and either a master key or an unlock string.
        /// </summary>
        public override bool AllowLock => !DisableLock &&
                                          (!StringUtils.IsNullOrEmpty(MasterKey) || !StringUtils.IsNullOrEmpty(UnlockString));
        public bool AutoRefresh { get; set; }

        public override DataSourceType DataSourceType => DataSourceType.Json;

        public override DataSourceUsage DataSourceUsage => DataSourceUsage.SingleSource;

        [XmlIgnore]
        public override bool DefaultSettingsRequired => string.IsNullOrWhiteSpace(this.FileName);

        public string FileName { get; set; }

        public string FullFileName
        {
            get
            {
                // The full path is resolved again when nothing is cached or FileName has changed.
                // For example, after FileName goes from "a.xml" to "b.xml", the next read resolves
                // "b.xml" and caches both values.
                if (string.IsNullOrEmpty(fullFileName) || fullFileNameSource != FileName)
                {
                    fullFileName = FileManager.GetFullPath(FileName);
                    fullFileNameSource = FileName;
                }
                return fullFileName;
            }
        }

        public override OfflineMode OfflineMode => OfflineMode.OfflineNotSupported;

        public override bool SupportBackup => true;

        public override bool SupportMasterKey => true;

        public override bool SupportOfflineMode => false;

        public override string SvgName => SvgNames.XML;

        public override string TypeName => "JSON";

        protected List<Connection> BatchConnections
        {
            get { return batchConnections; }
            set { batchConnections = value; }
        }

        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            // The copy runs from this instance into the argument: its FileName and AutoRefresh are
            // overwritten. A target of another type gets only the base assignment.
            if (!(dataSource is XmlConnectionDataSource xmlDataSource))
            {
                return;
            }

            xmlDataSource.FileName = FileName;
            xmlDataSource.AutoRefresh = AutoRefresh;
        }

        public override void BeginBatch()
        {
            // IsInBatch is checked before base.BeginBatch, so only the outermost call takes a
            // fresh snapshot of the file; nested calls keep the list as it stands.
            if (!IsInBatch)
            {
                var res = GetConnections();
                BatchConnections.Clear();
                BatchConnections.AddRange(res);
            }
            base.BeginBatch();
        }

        public override bool DeleteConnection(Connection connection)
        {
            List<Connection> list;

            // In a batch, the removal edits the shared list, and SaveData returns true without
            // writing.
            if (IsInBatch)
            {
                list = BatchConnections;
            }
            else
            {
                list = new List<Connection>();

                var res = GetConnections();
                if (!res.IsNullOrEmpty()) list.AddRange(res);
            }

            // Outside a batch, the reloaded list minus the connection is written back at once.
            DoRemove(list, connection);
            return SaveData(list);
        }

        public override void EndBatch()
        {
            // The base call runs first so that IsInBatch shows whether this was the outermost
            // EndBatch; only then is the accumulated list written.
            base.EndBatch();
            if (!IsInBatch)
            {
                SaveData(BatchConnections);
            }
        }

        public override Connection[] GetConnections()
        {
            using (DebugStopwatchManager.Create("GetConnections", profilerLevel: ProfilerLevel.Minimal))
            {
				// A missing file gives an empty array and sets up no watcher.
				if (!File.Exists(FullFileName))
                {
                    return Array.Empty<Connection>();
                }

                // Called on every load, but ManageWatcher returns early once the watcher is
                // running.
                ManageWatcher(FullFileName);

                return LoadData();
            }
        }

        public override string GetDataSourceFileName()
        {
            return FullFileName;
        }
        
        public override DataSourceSettings GetDataSourceSettings()
        {
            var res = base.GetDataSourceSettings();
            var extension = Path.GetExtension(FullFileName.ToLower());
            // The extension is lowered before comparing, so ".RTSX" also counts; for these three
            // extensions, local-specific settings are disallowed and local favorites are disabled.
            var isNotRoyal = !(extension == ".rtsz" || extension == ".rts" || extension == ".rtsx");
            
            res.AllowLocalSpecificSettings = isNotRoyal;
            res.DisableLocalFavorites = !isNotRoyal;
            return res;
        }

        public override EditionMigrationFileInformation GetMigrationInformation()
        {
            return new XmlEditionMigrationFileInformation(this);
        }

        public override bool HasSessionChanged()
        {
            // A missing file, or no snapshot yet, counts as changed.
            if (!File.Exists(FullFileName)) return true;
            if (cacheFileSize == 0) return true;

			// Double check
			var fileSize = FileUtils.GetFileSize(FullFileName);
			var lastWriteTime = File.GetLastWriteTime(FullFileName);
			// A different size means changed; with the same size, only the write time decides. For
			// example, a cached 1200 bytes with the file still at 1200 bytes but a newer timestamp
			// returns true.
			if (fileSize == cacheFileSize)  return lastWriteTime != cacheFileLastWriteTime;

            return true;
        }

		public override bool Initialize()
        {
            var res = base.Initialize();
            // An existing file ends initialization with true; otherwise an empty file is written
            // below.
            if (File.Exists(FullFileName)) return true;

            var promptForMasterKeyPassword = PromptForMasterKeyPassword;
            var masterKey = MasterKey;

            var isPowerShell = PowerShellManager.IsPowerShell;
            // The prompt is turned off and the master key blanked so that the empty file is
            // written without asking for or applying a key; both values are restored right after.
            PromptForMasterKeyPassword = false;
            MasterKey = StringUtils.EmptySecureString;
            var result = SaveData(new List<Connection>());

            PromptForMasterKeyPassword = promptForMasterKeyPassword;
            MasterKey = masterKey;

            return true;
        }

        public override void Migrate()
        {
            base.Migrate();

            // Migrated settings are forced to OfflineMode.OfflineNotSupported, matching what this
            // source reports.
            if (OfflineMode != OfflineMode.OfflineNotSupported) OfflineMode = OfflineMode.OfflineNotSupported;
        }

        public override bool MigrateStandardEdition()
        {
            // Environment variables are expanded and the path made absolute; the target keeps the
            // same file name inside the local application directory.
            var expandedPath = Path.GetFullPath(VariableManager.ExpandEnvironmentVariables(FileName));
            var fileLocal = VariableManager.ExpandEnvironmentVariables(
                FileUtils.Combine(
                    FileManager.LocalApplicationDirectory,
                    Path.GetFileName(expandedPath)));

            fileLocal = Path.GetFullPath(fileLocal);
            
            if (!CanMigrateStandardFile(expandedPath, fileLocal))
            {
                return false;
            }

            try
            {
                // File.Copy without the overwrite flag throws if the target exists. Like any other
                // failure, this is logged silently and returns false with FileName unchanged.
                File.Copy(expandedPath, fileLocal);
                FileName = fileLocal;
                return true;
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
                return false;
            }
        }

        public override bool? RestoreConnections(Connection[] connections)
        {
            // Replaces the whole file content with exactly the given connections.
            var list = new List<Connection>(connections);
            return SaveData(list);
        }

        public override bool? SaveConnection(Connection connection)
        {
            using (DebugStopwatchManager.Create("SaveConnection", profilerLevel: ProfilerLevel.Minimal))
            {
                try
                {
                    return SaveConnectionCore(connection);
                }
                catch (IOException)
                {
                    // An IOException, such as a file locked by another process, lets the user
                    // retry once after UIService.Sleep(1000). A second failure propagates, and
                    // answering No rethrows the original.
                    if (UIService.ShowYesNoQuestionMessage(MsgResources.UnableToSaveLockedByAnotherProcess) ==
                        DialogResult.Yes)
                    {
                        UIService.Sleep(1000);
                        return SaveConnectionCore(connection);
                    }
                    else throw;
                }
            }
        }
        
        public override void SetDefaultSettings()
        {
            base.SetDefaultSettings();

            // The default is a "Connections" file with the XML extension in the default data
            // source directory.
            FileName = Path.Combine(FileManager.DataSourceDefaultDirectory,
                $@"Connections{FileManager.XmlExtensionDotted}");
        }

        protected virtual Connection[] LoadData()
        {
            var extension = Path.GetExtension(FullFileName);

            // This comparison is case-sensitive, unlike GetDataSourceSettings, so an upper-case
            // extension is read as text here.
            if (extension == ".rtsz" || extension == ".rts" || extension == ".rtsx")
            {
                return ProcessRoyalFiles();
            }

            // Only this text path refreshes the change-detection snapshot; imported files leave it
            // as it was.
            var text = FileUtils.ReadAllText(FullFileName);
            return ProcessContents(text);
        }
        
        protected virtual bool SaveData(List<Connection> list)
        {
            // Inside a batch, writing is deferred to EndBatch and reported as success.
            if (IsInBatch) return true;
            // An empty list is not written unless the source is Loaded.
            if (list.Count == 0 && !Loaded) return false;

            var folder = Path.GetDirectoryName(FullFileName);

            // A missing target directory is reported to the user rather than created.
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                UIService.ShowErrorMessage(
                    MsgResources.UnableToSaveTheFileDirectoryDoesNotExistCrLfCrLf + folder, false);
                return false;
            }


            // Serialization happens before the file is touched, so an empty result returns false
            // and leaves the existing file intact.
            var res = WriteXml(list.ToArray());
            if (string.IsNullOrEmpty(res)) return false;

            // The watcher is switched off during the write so that this class's own write does not
            // trigger a refresh; the finally block switches it back on only if it was on before.
            var enable = fileSystemWatcher.EnableRaisingEvents;
            if (enable) fileSystemWatcher.EnableRaisingEvents = false;

            try
            {
                File.WriteAllText(FullFileName, res);
            }
            finally
            {
                if (enable) fileSystemWatcher.EnableRaisingEvents = true;
            }

            return true;
        }
        
        private void HookOnChanged(object sender, FileSystemEventArgs e)
		{
			// An event for a source that is no longer the active one turns its watcher off instead
			// of refreshing.
			if (ConnectionManager.DataSource != this)
			{
				fileSystemWatcher.EnableRaisingEvents = false;
				return;
			}

			// FileSystemWatcher raises events on a worker thread, so the refresh of the main form
			// goes through ThreadManager.Invoke.
			ThreadManager.Invoke(() => { ((IConnectionSource)UIService.FrmMain).RefreshView(true); }, false);
        }

        private bool? SaveConnectionCore(Connection connection)
        {
            List<Connection> list;
            if (IsInBatch)
            {
                list = BatchConnections;
            }
            else
            {
                list = new List<Connection>();
                var res = GetConnections();

                if (!res.IsNullOrEmpty())
                {
                    list.AddRange(res);
                }
            }

            // DoRemove's result tells a replaced connection apart from a new one.
            var removed = DoRemove(list, connection);

            // A null connection adds nothing, so the list is saved only with any removal applied.
            if (connection != null)
            {
                list.Add(connection);
            }

            // Results: replaced and saved gives true, added and saved gives false, and a failed
            // save gives null.
            var saveok = SaveData(list);

            if (!removed & saveok) return false;
            if (removed & saveok) return true;

            return null;
        }

        private Connection[] ProcessRoyalFiles()
        {
            // Imported formats are only read, so the source is marked read-only before importing.
            IsReadOnly = true;
            string ext = Path.GetExtension(FullFileName);
            if (ext == ".rtsz")
            {
                return RoyalTSImporter.Import(FullFileName);
            }
            else if (ext == ".rts")
            {
                return RoyalTSV2Importer.Import(FullFileName);
            }
            else if (ext == ".rtsx")
            {
                return RoyalTSV3Importer.Import(FullFileName);
            }
            return new Connection[0];
        }

        private Connection[] ProcessContents(string data)
        {
            var credentials = ReadXml(data);
            // The snapshot is taken after reading, from the file as it is now on disk.
            cacheFileSize = FileUtils.GetFileSize(FullFileName);
            cacheFileLastWriteTime = File.GetLastWriteTime(FullFileName);
            return credentials;
        }
        
        private void ManageWatcher(string fullPath)
        {
            // Setup runs only when AutoRefresh is on and the watcher is not yet raising events.
            if (!AutoRefresh || fileSystemWatcher.EnableRaisingEvents) return;

            fileSystemWatcher.Filter = Path.GetFileName(fullPath);
			fileSystemWatcher.Path = Path.GetDirectoryName(fullPath);
			fileSystemWatcher.NotifyFilter = NotifyFilters.LastWrite;
			// Unsubscribing first keeps a repeated setup from attaching the handler twice.
			fileSystemWatcher.Changed -= HookOnChanged;
			fileSystemWatcher.Changed += HookOnChanged;

			if (fileSystemWatcher.Path == null) return;
			// Events are enabled only if the directory exists; otherwise the watcher stays off and
			// a later load tries again.
			fileSystemWatcher.EnableRaisingEvents = Directory.Exists(fileSystemWatcher.Path);
        }

        public override IImage DashboardImageLarge => ImageResources.DashboardXmlLarge;

        public override IImage ImageLarge => ImageResources.DataSourceXMLLarge;

        public override IImage ImageSmall => ImageResources.DataSourceXMLSmall;

        /// <summary>
        /// Plans and performs copying the connection file next to the current options file.
        /// </summary>
        public class XmlEditionMigrationFileInformation : EditionMigrationFileInformation
        {
            public XmlEditionMigrationFileInformation(BaseConnectionDataSource dataSource) : base(dataSource)
            {
                if (!(dataSource is XmlConnectionDataSource standardDataSource)) return;

                // For example, options stored in a folder "cfg" and FileName "data\Conn.xml" give
                // Destination "cfg\Conn.xml", with Source left as FileName.
                var destinationDirectory = Path.GetDirectoryName(FileManager.CurrentOptionFileName);
                var sourceFileName = Path.GetFileName(standardDataSource.FileName);

                if (string.IsNullOrEmpty(destinationDirectory) || string.IsNullOrEmpty(sourceFileName)) return;

                Destination = Path.Combine(destinationDirectory, sourceFileName);
                Source = standardDataSource.FileName;
            }

            public override void Migrate()
            {
                base.Migrate();

                if (Datasource == null || string.IsNullOrEmpty(Source) || string.IsNullOrEmpty(Destination)) return;
                // Nothing is copied when the file is already in place.
                if (Source == Destination) return;

                bool willOverwrite = false;

                // A copy without a conflict never overwrites; with a conflict, the copy happens
                // only if the user chooses Yes, and any other answer skips it.
                bool sourceNotExists = !IsConflicted;

                if (IsConflicted)
                {
                    var message =
                        string.Format(MsgResources.TheFileXAlreadyExistsInTheDestinationFolderWhatWillYouDoWithIt,
                            Path.GetFileName(Source));
                    willOverwrite = UIService.ShowYesNoCancelMessage(null, message,
                        MsgResources.OverwriteTheFile, MsgResources.SkipTheFile) == DialogResult.Yes;
                }

                if (sourceNotExists || willOverwrite)
                {
                    // The overwrite flag is true only after the user agreed, so an unexpected
                    // existing file makes File.Copy throw.
                    File.Copy(Source, Destination, willOverwrite);

                    if (!(Datasource is XmlConnectionDataSource standardDataSource)) return;
					// After the copy, the data source points at the new location.
					standardDataSource.FileName = Destination;
                }
            }
        }
    }
}
