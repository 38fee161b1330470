/*
 * Opens document connections. Web addresses go to the browser service, and other documents are
 * started as a process built from the connection's document settings. PrepareProcessStartInfo
 * resolves the document path through DocumentTypeService, checks that the file exists and picks
 * the launching program, using the 'open' command when none is set. It then applies the working
 * directory, run-as-admin and shell-execute options. Connect calls it, and _Connect starts the
 * process and asks NSWorkspace for the file's type, warning when none is reported. A
 * Win32Exception raised while starting is logged, shown to the user and turned into a null result.
 */
using System;
using System.Diagnostics;
using System.IO;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Process = System.Diagnostics.Process;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(ExcelDocumentTypeDescriptor), false)]
    [ConnectorForConnectionTypeDescriptor(typeof(DefaultDocumentTypeDescriptor), false)]
    [ConnectorForConnectionTypeDescriptor(typeof(CertificateDocumentTypeDescriptor), false)]
    [ConnectorForConnectionTypeDescriptor(typeof(PowerPointDocumentTypeDescriptor), false)]
    [ConnectorForConnectionTypeDescriptor(typeof(VisioDocumentTypeDescriptor), false)]
    [ConnectorForConnectionTypeDescriptor(typeof(WordDocumentTypeDescriptor), false)]
    [ConnectorForConnectionTypeDescriptor(typeof(PhonebookDocumentTypeDescriptor), false)]
    [ConnectorForConnectionTypeDescriptor(typeof(ImageDocumentTypeDescriptor), false)]
    [ConnectorForConnectionTypeDescriptor(typeof(OneNoteDocumentTypeDescriptor), false)]
    [ConnectorForConnectionTypeDescriptor(typeof(PDFDocumentTypeDescriptor), false)]
    public class DocumentConnector : BaseConnector
    {
        /// <summary>
        /// Sets filename to empty and returns null when connection is null. Also returns null when
        /// the prepared path is empty, or when it names no existing file, after showing an error.
        /// An http path returns a start info holding only the URL, because that test comes before
        /// the empty and existence checks.
        /// </summary>
        public static ProcessStartInfo PrepareProcessStartInfo(Connection connection, out string filename)
        {
            ProcessStartInfo processStartInfo;

            if (connection == null)
            {
                filename = string.Empty;
                return null;
            }

            filename = DocumentTypeService.PrepareDocument(connection);

            if (StringUtils.IsHttp(filename))
            {
                return new ProcessStartInfo(filename);
            }

            if (string.IsNullOrEmpty(filename))
            {
                return null;
            }

            if (!File.Exists(Path.GetFullPath(filename)))
            {
                bool ignore = UIService.ShowErrorMessage(MsgResources.TheFileDoesNotExist);
                return null;
            }

            string app;
            string arguments;

            // Without a configured program, the file becomes the argument of the macOS 'open'
            // command, so the associated application opens it. With a program set, its path gets
            // variables expanded and quotes stripped, then is passed through EnsureQuote.
            if (string.IsNullOrEmpty(connection.Document.Program))
            {
                app = "open";
                arguments = StringUtils.RemoveQuotes(VariableService.ExpandVariables(filename));
            }
            else
            {
                app = StringUtils.RemoveQuotes(VariableService.ExpandVariables(connection.Document.Program));
                app = StringUtils.EnsureQuote(app);
                arguments = StringUtils.RemoveQuotes(VariableService.ExpandVariables(filename));
            }

            if (app.StartsWith("./", StringComparison.OrdinalIgnoreCase))
            {
                app = Path.GetFullPath(app);
            }

            // Stripping quotes and then applying EnsureQuote lets a file path containing spaces
            // reach the program as one argument.
            arguments = StringUtils.EnsureQuote(arguments);

            processStartInfo = new ProcessStartInfo(app, arguments);

            // UseDefaultWorkingDirectory takes precedence over an explicit WorkingDirectory and
            // uses the launching program's directory instead. A null directory name becomes an
            // empty string.
            if (connection.Document.UseDefaultWorkingDirectory)
            {
                string finalPathRemoveQuote = Path.GetFullPath(StringUtils.RemoveQuotes(app));
                if (!string.IsNullOrEmpty(finalPathRemoveQuote))
                {
                    processStartInfo.WorkingDirectory = StringUtils.NullToEmpty(Path.GetDirectoryName(finalPathRemoveQuote));
                }
            }
            else if (!string.IsNullOrEmpty(connection.Document.WorkingDirectory))
            {
                processStartInfo.WorkingDirectory = StringUtils.RemoveQuotes(connection.Document.WorkingDirectory);
            }

            if (connection.Document.RunAsAdministrator)
            {
                BusinessHelper.SetProcessStartInfoForRunAsAdmin(processStartInfo);
            }

            // This is set last, so whatever the admin helper changed, the document's own
            // UseShellExecute value is the one used.
            processStartInfo.UseShellExecute = connection.Document.UseShellExecute;

            return processStartInfo;
        }


        public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
        {
            string fileName;
            ProcessStartInfo processStartInfo = PrepareProcessStartInfo(connection, out fileName);
                
            if (processStartInfo == null)
            {
                return null;
            }


            try
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    return null;
                }

                return _Connect(connection, fileName, processStartInfo, openConnectionMode);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // The message combines the file name with the system error text. It is logged at
                // info level and also shown to the user.
                string message = string.Format(MsgResources.UnableToExecuteTheCommandLineXCrLfCrLfY, fileName, ex.Message);

                LogService.LogInfo(message);

                bool ignore = UIService.ShowErrorMessage(message);
                return null;
            }
        }

        private static ConnectionResult _Connect(Connection connection, string filename, ProcessStartInfo processStartInfo, OpenConnectionMode openConnectionMode)
        {

            // URLs are opened by the browser service, and the prepared start info is not used for
            // them.
            if (StringUtils.IsHttp(filename))
            {
                return WebBrowserService.OpenBrowser(filename);
            }

            Process process = Process.Start(processStartInfo);

            string mimeType;
            string appName;
            // The type is queried only after the process has started, so the warning is
            // informational and does not stop the document from opening.
            bool success = AppKit.NSWorkspace.SharedWorkspace.GetInfo(filename, out mimeType, out appName);

            if (string.IsNullOrEmpty(mimeType))
            {
                var result = DialogHelper.ShowMessage(string.Format("Unable to open \"{0}\" with associate appplication on this Mac. The document might not open correctly.", filename), AppKit.NSAlertStyle.Informational);
            }

            return new ConnectionResult(ConnectionType.Document, connection, openConnectionMode, process);
        }
    }
}
