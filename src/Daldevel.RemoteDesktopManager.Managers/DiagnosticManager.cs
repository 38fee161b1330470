/*
 * Builds plain-text diagnostic reports about the running application and its current data source
 * by reading static state from many manager classes. CreateDiagnosticReport is the entry point: it
 * writes an application section, embeds the text from CreateDataSourceAnalysis, adds repository
 * details when there are several, and ends with a block of RDP options. CreateDataSourceAnalysis
 * gathers identifiers, sizes, offline settings, item counts and version numbers, and uses the
 * private helpers to measure serialized sizes and count connections with images or rich text. Each
 * report is built in its own StringBuilder and returned as a string, so nothing is cached between
 * calls.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;


namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Holds no fields, so every call recomputes its output from the managers' current state.
    /// </summary>
    public static class DiagnosticManager
    {
        /// <summary>
        /// Returns a multi-line summary of the active data source, with blank lines separating
        /// identity and settings, item counts, image and rich-text counts, and versions; it is also
        /// embedded in the full diagnostic report.
        /// </summary>
        public static String CreateDataSourceAnalysis()
        {
            var sb = new StringBuilder();
            sb.AppendLine(Properties.UIResources.lblDataSourceID + ConnectionManager.DataSource.ID);
            sb.AppendLine("Repository ID: " + RepositoryManager.RepositoryID);
            sb.AppendLine(Properties.UIResources.lblDataSourceType + ConnectionManager.DataSource.TypeName);
            // The entity size comes from exporting every connection to a temporary file and
            // reading that file's length, so this line costs a full export each time it runs.
            sb.AppendLine(Properties.UIResources.lblDataSourceSize + FormatManager.FormatByteToString(GetEntityFileSize(), false));
            sb.AppendLine(Properties.UIResources.lblDataSourceSizeJson + FormatManager.FormatByteToString(GetDataSourceSettingsJsonSize(), false));
            sb.AppendLine(Properties.UIResources.lblDataSourceSizeRu + FormatManager.FormatByteToString(GetRecentUsedSessionsJsonSize(), false));
            sb.AppendLine(Properties.UIResources.lblSecuredConnection + (DataSourceManager.DataSource.Security.IsConnectionSecured ? string.Format("{0} ({1})", DataSourceManager.DataSource.Security.ConnectionProtocol, Properties.UIResources.lblSecured) : DataSourceManager.DataSource.Security.ConnectionProtocol));

            // Starts from the local-offline flag as text, "True" or "False", and appends ",
            // mode->engine," when either local or remote offline is allowed; when neither is, only
            // "False" remains.
            var ofm = OfflineManager.AllowOffline(OfflineMode.Local).ToString();
            if (OfflineManager.AllowOffline(OfflineMode.Local))
            {
                ofm += ", " + OfflineManager.OfflineMode + "->" + OfflineManager.OfflineEngineType + ",";
            }
            else if (OfflineManager.AllowOffline(OfflineMode.Remote))
            {
                ofm += ", " + OfflineManager.OfflineMode + "->" + OfflineManager.OfflineEngineType + ",";
            }

            sb.AppendLine(Properties.UIResources.lblDataSourceOffline + ofm);
            sb.AppendLine(Properties.UIResources.lblDataSourceAllowConnectionState + DataSourceManager.DataSourceSettings.AllowConnectionStates);

            sb.AppendLine();
            sb.AppendLine(String.Format(Properties.UIResources.lblDataSourceSummaryRepository, DataSourceManager.DataSource.Security.GetRepositoryCount()));
            sb.AppendLine(String.Format(Properties.UIResources.lblDataSourceSummaryConnection, ConnectionManager.Connections.Length, ConnectionManager.ItemCount));
            sb.AppendLine(String.Format(Properties.UIResources.lblDataSourceSummarySessionItem, ConnectionManager.SessionCount));
            sb.AppendLine(String.Format(Properties.UIResources.lblDataSourceSummaryDataEntryItem, ConnectionManager.DataEntryCount));
            sb.AppendLine(String.Format(Properties.UIResources.lblDataSourceSummaryCredentialItem, ConnectionManager.CredentialCount));
            sb.AppendLine(String.Format(Properties.UIResources.lblDataSourceSummaryVariableItem, ConnectionManager.SubConnectionCount));
            sb.AppendLine(String.Format(Properties.UIResources.lblDataSourceSummaryDocument, ConnectionManager.DocumentCount));
            sb.AppendLine(String.Format(Properties.UIResources.lblDataSourceSummaryContact, ConnectionManager.ContactCount));
            // Sums the six item kinds listed above; for example 10 sessions, 5 data entries, 3
            // credentials, 2 sub-connections, 1 document and 0 contacts give 21.
            var totalCount = ConnectionManager.SessionCount + ConnectionManager.DataEntryCount + ConnectionManager.CredentialCount + ConnectionManager.SubConnectionCount + ConnectionManager.DocumentCount + ConnectionManager.ContactCount;
            sb.AppendLine(String.Format(Properties.UIResources.lblDataSourceSummaryTotalItem, totalCount));
            sb.AppendLine();
            sb.AppendLine(String.Format(Properties.UIResources.lblDataSourceSummarySessionScriptTool, ConnectionManager.SessionScriptToolCount));
            sb.AppendLine(String.Format(Properties.UIResources.lblDataSourceSummaryGroupItem, ConnectionManager.GroupCount));
            // Adds script tools and groups and subtracts sub-connections; continuing the example
            // with 4 script tools and 6 groups gives 21 + 4 + 6 - 2 = 29.
            var totalItemCount = totalCount + ConnectionManager.SessionScriptToolCount + ConnectionManager.GroupCount - ConnectionManager.SubConnectionCount;
            sb.AppendLine(String.Format(Properties.UIResources.lblDataSourceSummaryTotalItemCount, totalItemCount));
            sb.AppendLine();
            sb.AppendLine(String.Format(Properties.UIResources.lblDataSourceSummaryVirtualGroup, GroupConnectionTypeManager.VirtualGroupCount));
            sb.AppendLine(String.Format(Properties.UIResources.lblDataSourceSummaryHasImage, GetConnectionHasImageCount()));
            sb.AppendLine(String.Format(Properties.UIResources.lblDataSourceSummaryHasRichText, GetConnectionRichTextCount()));
            sb.AppendLine();

            // The cached database version from the data source is always printed; advanced data
            // sources may add server-reported versions below it.
            sb.AppendLine(string.Format(Properties.UIResources.lblDataSourceSummaryDataBaseVersion, DataSourceManager.DataSource.ConnectionCacheVersion.ToHex()));
            if (DataSourceManager.DataSource.IsAdvancedDataSource)
            {
                var versions = DataSourceManager.DataSource.GetServerVersions();
                // The server versions are printed only when exactly two values come back, the
                // first as the database version and the second as the application version; any
                // other result adds nothing.
                if (versions != null && !versions.IsNullOrEmpty() && versions.Length == 2)
                {
                    sb.AppendLine(string.Format(Properties.UIResources.lblDataSourceSummaryDataBaseVersion, versions[0].ToHex()));
                    sb.AppendLine(string.Format(Properties.UIResources.lblDataSourceSummaryApplicationVersion, versions[1].ToHex()));
                }
            }

            return sb.ToString();
        }


        /// <summary>
        /// Produces the complete diagnostic text: application and environment flags, the data
        /// source analysis, repositories when there are several, and RDP options.
        /// </summary>
        public static String CreateDiagnosticReport()
        {
            var ci = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // Switches the thread's UI culture to invariant while building, so resource labels
                // resolve to their neutral text; CreateDataSourceAnalysis runs under the same
                // culture because it is called inside this block.
                Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
                var sb = new StringBuilder();
                sb.AppendLine(Properties.UIResources.lblDiagnosticAppSection);
                sb.AppendLine();

                sb.AppendLine(string.Format("{0}: {1}", Daldevel.RemoteDesktopManager.Kernel.SystemService.OSInfo, SystemUtils.IsWindowsXPOrBetter ? Properties.UIResources.rdbYes : Properties.UIResources.rdbNo));
                sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblSupportLocalPasswordSaving, PolicyManager.AllowRDPLocalPasswordPolicy ? Properties.UIResources.rdbYes : Properties.UIResources.rdbNo));
                sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblIsAdministrator, SecurityManager.IsAdministrator ? Properties.UIResources.rdbYes : Properties.UIResources.rdbNo));
                // The && binds before ?:, so the security flag is read only when a data source
                // exists and is advanced; otherwise the answer is false.
                var isSystemAdmin = ConnectionManager.DataSource != null && ConnectionManager.DataSource.IsAdvancedDataSource ? ConnectionManager.DataSource.Security.IsSystemAdministrator : false;
                sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblIsSystemAdministrator, isSystemAdmin ? Properties.UIResources.rdbYes : Properties.UIResources.rdbNo));
                var isDbAdmin = ConnectionManager.DataSource != null && ConnectionManager.DataSource.IsAdvancedDataSource ? ConnectionManager.DataSource.Security.IsDatabaseAdministrator : false;
                sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblIsDatabaseAdministrator, isDbAdmin ? Properties.UIResources.rdbYes : Properties.UIResources.rdbNo));
                sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblIsElevatedPrivilege, SystemUtils.IsElevatedPrivilege ? Properties.UIResources.rdbYes : Properties.UIResources.rdbNo));


                sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblApplicationCommunicatorRunning, RemoteDesktopManagerProxy.IsStarted ? Properties.UIResources.rdbYes : Properties.UIResources.rdbNo));
                // Prints an empty value when no embedded form is current, because GetWorkspaceSize
                // returns an empty string in that case.
                sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblWorkspaceSize, GetWorkspaceSize()));
                sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblIsInternetConnected, NetworkHelper.IsInternetConnected ? Properties.UIResources.rdbYes : Properties.UIResources.rdbNo));
                sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblAllowMultiInstance, OptionManager.Options.AllowMultiInstance ? Properties.UIResources.rdbYes : Properties.UIResources.rdbNo));
                // Makes a network request during report creation, so building the report can wait
                // on the web.
                sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblAddonInfoAvailable, IsAddonInfoAvailable() ? Properties.UIResources.rdbYes : Properties.UIResources.rdbNo));
                // Drag and drop counts as allowed only when it is not disabled in the application
                // options, not disabled in the data source settings, and security permits it.
                var allowDragDrop = !OptionManager.Options.DisableDragAndDrop && !DataSourceManager.DataSourceSettings.DisableDragAndDrop && SecurityManager.AllowDragAndDrop;
                sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblAllowDragAndDrop, allowDragDrop ? Properties.UIResources.rdbYes : Properties.UIResources.rdbNo));
                sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblAutoRefresh, DataSourceManager.DataSource.IsAutoRefreshSupported ? Properties.UIResources.rdbYes : Properties.UIResources.rdbNo));
                // The refresh interval and ping method lines appear only when the data source
                // supports auto refresh.
                if (DataSourceManager.DataSource.IsAutoRefreshSupported)
                {
                    sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblAutoRefreshInterval, DataSourceManager.DataSource.AutoRefreshInterval));
                    sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblPingOnlineMethod, LocalizationManager.GetEnumText(DataSourceManager.DataSource.PingOnlineMethod)));
                }
                sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblDebugLevel, OptionManager.Options.DebugLevel));
                sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblRunningSince, ApplicationManager.RunningSinceText));
                sb.AppendLine(string.Format("{0}: {1}", Properties.UIResources.lblFontScalingPercent, DpiManager.ScalePercent));
                sb.AppendLine();

                sb.AppendLine(Properties.UIResources.lblDiagnosticDataSourcesSection);
                sb.AppendLine();
                sb.AppendLine(CreateDataSourceAnalysis());

                // The repository list is included only when more than one repository exists.
                if (RepositoryManager.HasMultipleRepositories)
                {
                    sb.AppendLine(Properties.UIResources.lblRepositories);
                    sb.AppendLine();
                    sb.AppendLine(GetRepositoryInfo());
                }

                DumpDebugLog(sb);

                return sb.ToString();
            }
            finally
            {
                // Restores the caller's UI culture even when building the report throws.
                Thread.CurrentThread.CurrentUICulture = ci;
            }
        }

        #region Private method

        /// <summary>
        /// Returns the current embedded form's size as text, for example "Width=800px,
        /// Height=600px", or an empty string when there is no such form.
        /// </summary>
        public static String GetWorkspaceSize()
        {
            if (EmbeddedViewManager.CurrentEmbeddedForm == null)
            {
                return String.Empty;
            }
            else
            {
                return string.Format("Width={0}px, Height={1}px", EmbeddedViewManager.CurrentEmbeddedForm.Width, EmbeddedViewManager.CurrentEmbeddedForm.Height);
            }
        }

        /// <summary>
        /// Counts the connections whose HasImage flag is set.
        /// </summary>
        private static int GetConnectionHasImageCount()
        {
            int count = 0;
            foreach (var item in ConnectionManager.Connections)
            {
                if (item.HasImage)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Counts each connection at most once: either its description has rich text, or it is a
        /// credential with a rich-text secure note whose RTF is not empty.
        /// </summary>
        private static int GetConnectionRichTextCount()
        {
            int count = 0;
            foreach (var item in ConnectionManager.Connections)
            {
                // A non-empty RTF description is checked first, so a secure note is examined only
                // when the description is empty.
                if (!String.IsNullOrEmpty(item.DescriptionRtf))
                {
                    count++;
                }
                else if (item.ConnectionType == ConnectionType.Credential && item.DataEntry.HasType(DataEntryConnectionType.SecureNote) && item.DataEntry.SecureNoteType == SecureNoteType.RichText)
                {
                    if (!String.IsNullOrEmpty(item.DataEntry.SecureNoteRtf))
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        private static long GetDataSourceSettingsJsonSize()
        {
            // A null override string counts as zero bytes; otherwise the size is the length of the
            // string after serialization, not the string's character count.
            string json = ConnectionOverrideManager.ConnectionUserOverridesSaverString;

            return json == null ? 0 : SerializationManager.SaveObjectToBytes(json).Length;
        }

        private static long GetRecentUsedSessionsJsonSize()
        {
            // Measures the serialized byte length of the current data source settings object.
            return SerializationManager.SaveObjectToBytes(DataSourceManager.DataSourceSettings).Length;
        }

        private static long GetEntityFileSize()
        {
            // Exports to a fixed name in the temporary directory, so each call overwrites the file
            // left by the previous one.
            var filename = FileManager.TempDirectory + @"\dataSourceAnalysis.rdm";

            // The export covers every connection, and the file is deleted once its size has been
            // read.
            ImportExportManager.ExportToRDMFile(filename, ConnectionManager.Connections, false, false, false, null, false);
            var result = FileUtils.GetFileSize(filename);
            File.Delete(filename);
            return result;
        }

        /// <summary>
        /// Lists each repository's name and ID string, then adds one line with the data source's
        /// session caching type.
        /// </summary>
        private static String GetRepositoryInfo()
        {
            var sb = new StringBuilder();
            foreach (var repository in RepositoryManager.Repositories)
            {
                sb.AppendLine(String.Format(Properties.UIResources.lblRepositoryInfo, repository.Name, repository.IDString));
            }
            sb.AppendLine(String.Format(Properties.UIResources.lblDataSourceSessionCachingType, DataSourceManager.DataSource.SessionCachingType));
            return sb.ToString();
        }

        /// <summary>
        /// Reports true only when the internet is reachable and the remote file can be read; the
        /// downloaded content is discarded, and any exception is logged at debug level and returns
        /// false.
        /// </summary>
        private static bool IsAddonInfoAvailable()
        {
            try
            {
                // Skips the request entirely when there is no internet connection.
                if (!NetworkHelper.IsInternetConnected)
                {
                    return false;
                }
                StreamUtils.ReadFileContentFromWeb("https://addons.example/awesomeness/awesome.json", true);
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Appends a header line, then the RDP section: a sandboxing flag followed by three engine
        /// and codec settings shown as localized enum text.
        /// </summary>
        private static void DumpDebugLog(StringBuilder stringBuilder)
        {
            stringBuilder.AppendLine();
            stringBuilder.AppendLine("##### DebugLog (Last 50 entries)#####");
            stringBuilder.AppendLine();
            stringBuilder.AppendLine("RDP");
            // Sandboxing is printed as True or False, based on whether the RDP integration mode
            // equals Sandboxed.
            stringBuilder.AppendLine(String.Format("{0} = {1}", Properties.UIResources.lblActivateSandboxing, OptionManager.Options.RDPApplicationIntegrationMode == ApplicationIntegrationMode.Sandboxed));
            stringBuilder.AppendLine(String.Format("{0} = {1}", Properties.UIResources.lblRenderingEngine, LocalizationManager.GetEnumText(OptionManager.Options.RDPRenderingEngine)));
            stringBuilder.AppendLine(String.Format("{0} = {1}", Properties.UIResources.lblRDPEngineMac, LocalizationManager.GetEnumText(OptionManager.Options.EngineMac)));
            stringBuilder.AppendLine(String.Format("{0} = {1}", Properties.UIResources.lblCodecLevel, LocalizationManager.GetEnumText(OptionManager.Options.FreeRDPCodecLevel)));
        }

        #endregion
    }
}
