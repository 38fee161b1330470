/*
 * Decides how the application reacts to an exception: whether to ignore it, log it quietly, show a
 * message, or send it into the connection-failure and offline flow. HandleError tries a fixed,
 * ordered list of type and message tests built on IsException and IsSQLException, and the first
 * match decides the outcome. Connection failures go to ProcessConnectionException, which reads the
 * offline security policy and may switch the data source offline or prompt the user.
 * BuildErrorDetails and GetErrorReportContent build the text of error reports from the exception
 * chain and the application's current state. A static flag stops HandleError from running again
 * while it is already handling an error.
 */
using Daldevel.Cloud.ApiWrapper;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using MySql.Data.MySqlClient;
using Rebex.Net;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ErrorManager
    {
        /// <summary>
        /// Set for the length of one HandleError call, so a second error raised while handling the
        /// first is reported as handled straight away and not processed again.
        /// </summary>
        private static bool isHandlingError;

        /// <summary>
        /// Returns the first exception of type T in the chain, or null if there is none. It checks
        /// the exception itself first, then each inner exception of an AggregateException, or
        /// otherwise the single InnerException chain. When messages are given, a T only counts if
        /// its Message contains one of them, ignoring case. For example, with T = WebException and
        /// messages {"closed"}, a WebException whose message is "The underlying connection was
        /// closed" is returned. One whose message does not contain "closed" is skipped, and the
        /// search goes on into its inner exceptions.
        /// </summary>
        public static T AsException<T>(Exception exception, params string[] messages) where T : Exception
        {
            if (exception == null)
            {
                return null;
            }

            // A null here means the exception is not a T, but the search still has to walk its
            // inner exceptions.
            T tException = exception as T;
            if (tException != null)
            {
                if (messages.IsNullOrEmpty())
                {
                    return tException;
                }
            }

            // Null or empty message filters are skipped, so an empty string never matches every
            // message.
            if (tException != null && messages != null)
            {
                if (messages.Any(c => !string.IsNullOrEmpty(c) && tException.Message.IndexOf(c, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    return tException;
                }
            }

            // An AggregateException is searched through its InnerExceptions list, in order, and
            // the first match wins; its single InnerException property is not followed separately.
            if (exception is AggregateException exceptions)
            {
                foreach (var e in exceptions.InnerExceptions)
                {
                    tException = AsException<T>(e, messages);
                    if (tException != null)
                    {
                        return tException;
                    }
                }
            }
            else
            {
                // The recursion ends when InnerException is null, because the null check at the
                // top returns null.
                return AsException<T>(exception.InnerException, messages);
            }

            return null;
        }

        /// <summary>
        /// Builds a plain-text report of an exception that includes its type, message and stack
        /// trace. It calls itself for the inner exception and for each item of an
        /// AggregateException, so nested failures appear in order, each after an "Inner Exception"
        /// marker. The exception must not be null, since its type and message are read without a
        /// check.
        /// </summary>
        public static string BuildErrorDetails(Exception exception, string extraMessage = null)
        {
            string details = string.Empty;

            // For a WebException that carries a response, the response URI goes first, so the
            // failing endpoint heads the report.
            if (exception is WebException webException)
            {
                if (webException.Response != null)
                {
                    details += $@"Response content after web exception: {webException.Response.ResponseUri}{Environment.NewLine}" + Environment.NewLine;
                }
            }

            details += string.Format(@"
                Type: {0}
                Message: {1}
                StackTrace:
                {2}", exception.GetType().Name, exception.Message, exception.StackTrace);

            if (!string.IsNullOrEmpty(extraMessage))
            {
                details += string.Format(@"
                Extra Message: {0}
                ", extraMessage);
            }

            // Adds the nested details one level deeper; each recursive call adds its own inner
            // exceptions in turn.
            if (exception.InnerException != null)
            {
                details += @"
Inner Exception: [" + BuildErrorDetails(exception.InnerException);
            }

            // Each aggregated exception gets its own section, after the InnerException section
            // above.
            if (exception is AggregateException aggregateException)
            {
                foreach (var ex in aggregateException.InnerExceptions)
                {
                    details += @"
Inner Exception Loop | Inner Exception: [" + BuildErrorDetails(ex);
                }
            }

            return details;
        }

        /// <summary>
        /// Builds the error-report body from the given content plus a snapshot of the environment:
        /// data source, registration, culture, OS, uptime, memory, embedded connection count,
        /// terminal-services flag, DPI scale and application directory. The optional details,
        /// usually the output of BuildErrorDetails, come next. The diagnostic report comes last,
        /// and only when includeDiagnostic is true.
        /// </summary>
        public static string GetErrorReportContent(string content, bool includeDiagnostic, string details = null)
        {
            string dsType = string.Empty;
            string dsInfo = string.Empty;
            string userInfo = string.Empty;
            string regInfo = string.Empty;
            string regUpgrade = string.Empty;

            // With no current data source, the type and information lines stay empty and the
            // report is still produced.
            if (ConnectionManager.DataSource != null)
            {
                dsType = ConnectionManager.DataSource.DataSourceType.ToString();
                dsInfo = ConnectionManager.DataSource.GetErrorMessageInformation();

                if (!string.IsNullOrEmpty(dsInfo))
                {
                    dsInfo += Environment.NewLine;
                }
            }

            // Registration lines appear only in the enterprise edition; otherwise all three
            // registration strings stay empty.
            if (RegistrationManager.IsEnterpriseEdition)
            {
                userInfo = $@"Registration name: {OptionManager.Options.RegistrationName}{Environment.NewLine}";

                string serial = RegistrationManager.Serial;

                // The serial is shown only when the default registration is used; otherwise the
                // report shows the word "Hidden" in its place.
                if (!OptionManager.Options.UseDefaultRegistration)
                {
                    serial = "Hidden";
                }

                regInfo = $@"Registration id: {serial} {Environment.NewLine}";
                if (RegistrationManager.UpgradeExpiration != null)
                {
                    regUpgrade = $@"Upgrade Expiration Date: {RegistrationManager.GetExpirationLabel()}{Environment.NewLine}";
                }
            }

            // The optional parts end with their own newline when they are set, so any that are
            // empty leave no blank lines behind.
            string message = $@"Current source type: {dsType}
{dsInfo}{userInfo}{regInfo}{regUpgrade}Current culture: {Application.CurrentCulture.Name}
System Information: {SystemService.OSInfo}
{ApplicationManager.RunningSinceText}
{ApplicationManager.MemoryUsageText}
Number of Embedded Connection: {Kernel.EmbeddedViewService.ConnectionCount}
Is Running In Terminal Services: {SystemUtils.IsRunningInTerminalServices.ToString().ToLower()}
Content: {content}
Screen scale value: {DpiManager.ScalePercent}
Directory: {FileManager.ApplicationDirectory}";

            if (!string.IsNullOrEmpty(details))
            {
                message += $@"{Environment.NewLine}{Environment.NewLine} {details}";
            }

            if (includeDiagnostic)
            {
                message += "\n\n" + DiagnosticService.CreateDiagnosticReport();
            }

            return message;
        }

        /// <summary>
        /// Returns true when the exception was dealt with here, whether it was ignored, logged,
        /// shown to the user or passed to the connection or schema flow. Returns false when no rule
        /// applied. The tests run from top to bottom and the first match returns, so order matters.
        /// For example, a SqlException with "Cannot open server" in its message is caught by the
        /// VPN-message rule before the general SqlException rule further down. Each test also looks
        /// inside inner and aggregated exceptions.
        /// </summary>
        public static bool HandleError(Exception exception)
        {
            // A re-entrant call, such as one caused by logging or showing a message, counts as
            // handled so it cannot recurse.
            if (isHandlingError)
            {
                return true;
            }

            try
            {
                isHandlingError = true;

                // Thread-abort exceptions are dropped with no log and no message.
                if (IsException<ThreadAbortException>(exception))
                {
                    return true;
                }

                if (IsException<ObjectDisposedException>(exception))
                {
                    bool ignore1 = LogManager.LogDebug(exception);
                    return true;
                }

                // These two cases are logged at debug level and the raw message is shown to the
                // user.
                if (IsException<FileNotFoundException>(exception, "fusion.dll") || IsException<Exception>(exception, "Exception loading index.xml"))
                {
                    bool ignore2 = LogManager.LogDebug(exception);
                    bool ignore3 = UIService.ShowErrorMessage(exception.Message);
                    return true;
                }

                if (IsException<RDMSLoginException>(exception))
                {
                    LogManager.LogDebug(exception);
                    bool ignore = UIService.ShowErrorMessage(exception.Message);
                    return true;
                }

                // Closed or failed HTTP connections are treated as connectivity loss and not as
                // errors in the code.
                if (IsException<WebException>(exception, "the underlying connection was closed", "underlying connection is closed", "an error occurred while sending the request", "error sending request", "error getting response"))
                {
                    LogManager.LogDebug(exception);
                    // Wrapping in TryGoOfflineException keeps the later user-cancel check in
                    // ProcessConnectionException from stopping the offline flow.
                    exception = new TryGoOfflineException(exception.Message, exception);
                    ProcessConnectionException(DataSourceManager.DataSource, exception);
                    return true;
                }

                if (IsException<WebException>(exception, "the request was aborted") || IsException<FileNotFoundException>(exception, "the request was aborted") ||
                    IsException<MissingMethodException>(exception))
                {
                    bool ignore = LogManager.LogDebug(exception);
                    
                    bool ignore1 = UIService.ShowErrorMessage(string.Format(MsgResources.ApplicationRequiredDotNetFrameworkX, "4.5"), true);
                    return true;
                }

                if (IsException<FtpException>(exception, "Mismatch between parameter supplied and calculated lengths of data"))
                {
                    LogManager.LogSilentErrorWithoutErrorHandling(exception);
                    return true;
                }

                if (IsException<InvalidOperationException>(exception, "Thread was being aborted"))
                {
                    UIService.ShowErrorMessage(MsgResources.AccessIn32BitOnly, true);
                    return true;
                }

                if (IsException<InvalidComObjectException>(exception, "COM object that has been separated"))
                {
                    return true;
                }

                // Matches the message on any exception type, so the SoapException test before it
                // only documents the expected case.
                if (IsException<SoapException>(exception, "Fault occurred while processing") || IsException<Exception>(exception, "Fault occurred while processing"))
                {
                    bool ignore = LogManager.LogDebug(exception);
                    return true;
                }

                // These Win32 failures are returned as handled with nothing logged and nothing
                // shown.
                if (IsException<Win32Exception>(exception, "A required privilege is not held by the client") || 
                    IsException<Win32Exception>(exception, "A new process is being opened for a desktop that already has a process opened") || 
                    IsException<Win32Exception>(exception, "No process is associated with this object") ||
                    IsException<Win32Exception>(exception, "The service cannot be started either because it is disabled or because it has no enabled devices associated with it") ||
                    IsException<Win32Exception>(exception, "The specified service is disabled and cannot be started") ||
                    IsException<Win32Exception>(exception, "The specified executable is not a valid application for this OS platform") ||
                    IsException<Win32Exception>(exception, "The specified account already exists"))
                {
                    return true;
                }

                if (IsException<AccessViolationException>(exception, "Attempted to read or write protected memory") ||
                    IsException<AccessViolationException>(exception, "Attempted to access therapy memory for read or write is protected") ||
                    IsException<AccessViolationException>(exception, "Attempted to read or write to the memory is protected"))

                {
                    bool ignore = LogManager.LogSilentErrorWithoutErrorHandling(exception);
                    return true;
                }

                if (IsException<FileNotFoundException>(exception, "File or assembly name AxMicrosoft"))
                {
                    return true;
                }

                if (IsException<SEHException>(exception, "Error HRESULT returned from a call to a COM component"))
                {
                    bool ignore = LogManager.LogSilentErrorWithoutErrorHandling(exception);
                    return true;
                }

                if (IsException<FileNotFoundException>(exception, "Could not find a part of the path"))
                {
                    bool ignore = LogManager.LogDebug(exception);
                    bool ignore1 = UIService.ShowErrorMessage(MsgResources.IISMustBeInstalledToAccessThisFeature);
                    return true;
                }

                // Known login and connectivity failures of the SQL client are logged quietly, then
                // shown through the connection flow with a message that points the user at network
                // access.
                if (IsException<SqlException>(exception, "A connection was successfully established with the server, but then an error occurred during the login process") ||
                    IsException<SqlException>(exception, "Cannot open server") ||
                    IsException<SqlException>(exception, "The data point returned a specified validation failure") || 
                    IsException<SqlException>(exception, "Failed to resume the connection") ||
                    IsException<SqlException>(exception, "Operation cancelled by user") ||
                    IsException<SqlException>(exception, "The target principal name is incorrect"))
                {
                    bool ignore = LogManager.LogSilentErrorWithoutErrorHandling(exception);
                    ProcessConnectionException(DataSourceManager.DataSource, exception, MsgResources.UnableToAccessDatabaseCheckVPN);
                    return true;
                }

                if (IsException<Exception>(exception, "Image Index was not inside the bounds of the Array"))
                {
                    bool ignore = LogManager.LogDebug(exception);
                    bool ignore1 = UIService.ShowErrorMessage(MsgResources.AccessOnlyIn32Bit);
                    return true;
                }

                if (IsException<UserCancelConnectionException>(exception))
                {
                    ProcessConnectionException(DataSourceManager.DataSource, exception);
                    return true;
                }

                if (IsException<FileNotFoundException>(exception, "powershell is not installed on your computer"))
                {
                    bool ignore = LogManager.LogDebug(exception);
                    UIService.ShowRequiredInstall(MsgResources.PleaseInstallPowerShell, "https://www.microsoft.com/en-ca/download/details.aspx?id=30940", ImageResources.SessionPowerShellLarge);
                    return true;
                }

                if (IsException<Exception>(exception, "System.Security.Cryptography.CspParameters"))
                {
                    bool ignore = LogManager.LogDebug(exception);
                    UIService.ShowErrorMessage(MsgResources.FIPSMustBeEnabled);
                    return true;
                }

                if (IsException<FileNotFoundException>(exception, "Policy-Change"))
                {
                    bool ignore = LogManager.LogDebug(exception);
                    UIService.ShowErrorMessage(MsgResources.PleaseInstallVMwareVSpherePowerCLI);
                    return true;
                }

                if (IsException<InvalidCastException>(exception, "Unable to cast COM object of type") || IsException<InvalidCastException>(exception, "Unable to cast transparent proxy of type"))
                {
                    LogManager.LogDebug(exception);
                    bool ignore = UIService.ShowErrorMessage("There is an error with the source code. Send the Error report or click on copy to clipboard and paste the content to RDM development support. " + exception.Message);
                    return true;
                }

                if (IsException<COMException>(exception, "Retrieving the COM class factory for component with CLSID"))
                {
                    bool ignore2 = LogManager.LogDebug(exception);
                    bool ignore1 = UIService.ShowErrorMessage(MsgResources.UnableToCompleteOperationPendingRestart);
                    return true;
                }

                if (IsException<InvalidOperationException>(exception, "The component is not registered as a data source capable component"))
                {
                    LogManager.LogDebug(exception);
                    return true;
                }

                // These error numbers are treated as schema problems and not connection problems,
                // so they must be tested before the general SqlException rule below.
                if (IsSQLException(exception, 208 /*object not exist*/, 515 /*no default*/, 547 /*constraint check*/, 2627, 8152))
                {
                    bool ignore = LogManager.LogSilentErrorWithoutErrorHandling(exception);
                    ProcessSchemaException(DataSourceManager.DataSource, exception);
                    return true;
                }

                // Any other SqlException or MySqlException ends up here, along with a timeout
                // InvalidOperationException, and goes to the connection flow without a custom
                // message.
                if (IsException<SqlException>(exception) || IsException<MySqlException>(exception) || IsException<InvalidOperationException>(exception, "Timeout expired"))
                {
                    ProcessConnectionException(DataSourceManager.DataSource, exception);
                    return true;
                }

                if (IsException<Exception>(exception, "Mutex not created by this instance calling ReleaseMutex"))
                {
                    ProcessConnectionException(DataSourceManager.DataSource, exception, largeMode: true);
                    return true;
                }

                if (IsException<NoInternetException>(exception))
                {
                    bool ignore = LogManager.LogDebug(exception);
                    bool ignore2 = UIService.ShowErrorMessage(MsgResources.NoInternetDetected);
                    return true;
                }

                if (IsException<UserSecurityConnectionException>(exception))
                {
                    LogManager.LogDebug(exception);
                    bool ignore = UIService.ShowErrorMessage(exception.Message);
                    return true;
                }

                // An exception whose stack trace has no application frames is only logged quietly
                // and never shown to the user.
                if (!StackContainsApplicationCode(exception))
                {
                    LogManager.LogSilentErrorWithoutErrorHandling(exception);
                    return true;
                }

                // Last chance before the caller's default handling: the HTTP header case is
                // handled in RDHandleError.
                if (RDHandleError(exception))
                {
                    return true;
                }

                return false;
            }
            finally
            {
                // Runs on every return path, so the re-entrancy guard never stays set after a
                // call.
                isHandlingError = false;
            }
        }

        /// <summary>
        /// Uses the same search rules as AsException but returns a bool. It returns true as soon as
        /// the exception, an aggregated inner exception, or any exception in the InnerException
        /// chain is a T whose message contains one of the given strings, ignoring case. With no
        /// messages, the type alone is enough.
        /// </summary>
        public static bool IsException<T>(Exception exception, params string[] messages) where T : Exception
        {
            if (exception == null)
            {
                return false;
            }

            T tException = exception as T;
            if (tException != null)
            {
                if (messages.IsNullOrEmpty())
                {
                    return true;
                }
            }

            // Empty entries in messages are skipped, so passing "" does not make every T match.
            if (tException != null && messages != null && messages.Any(c => !string.IsNullOrEmpty(c) && tException.Message.IndexOf(c, StringComparison.OrdinalIgnoreCase) >= 0))
            {
                return true;
            }

            // AggregateExceptions are searched through each inner exception; any other exception
            // continues down its InnerException chain until it reaches null.
            if (exception is AggregateException exceptions)
            {
                foreach (var ex in exceptions.InnerExceptions)
                {
                    if (IsException<T>(ex, messages))
                    {
                        return true;
                    }
                }
            }
            else
            {
                return IsException<T>(exception.InnerException, messages);
            }

            return false;
        }

        /// <summary>
        /// Reports whether the InnerException chain holds a SqlException whose Number is one of
        /// errorCodes, or any SqlException at all when no codes are given. For example, with codes
        /// {208, 547}, a wrapper around a SqlException with Number 547 returns true, while Number
        /// 4060 returns false.
        /// </summary>
        public static bool IsSQLException(Exception exception, params int[] errorCodes)
        {
            if (exception == null)
            {
                return false;
            }

            SqlException sqlException = exception as SqlException;
            if (sqlException != null)
            {
                if (errorCodes.IsNullOrEmpty())
                {
                    return true;
                }
            }

            if (sqlException != null && errorCodes != null && errorCodes.Any(c => sqlException.Number == c))
            {
                return true;
            }

            // Only InnerException is followed here, so the other items of an AggregateException's
            // InnerExceptions list are not searched.
            return IsSQLException(exception.InnerException, errorCodes);
        }

        /// <summary>
        /// Runs the connection-failure flow through ThreadManager.Invoke and leaves the connection
        /// state set by the outcome. A user mismatch during authentication, or a
        /// DisconnectConnectionException, marks the connection not ready and cancelled, then shows
        /// a message. Otherwise the offline security policy decides whether going offline is
        /// allowed. If it is, the flow may switch offline without asking or ask the user. If not,
        /// it shows the unable-to-connect dialog without the offline choice. In every case
        /// UserCancelled is set back to false later by the finally block.
        /// </summary>
        public static void ProcessConnectionException(BaseConnectionDataSource connectionDataSource, Exception e, string message = null, bool largeMode = false)
        {
            ThreadManager.Invoke(() =>
            {
                try
                {

                    // The user-mismatch case is checked first and returns early, so it is never
                    // offered the offline option.
                    var adalUserMismatchConnectionException = AsException<AdalUserMismatchConnectionException>(e);
                    if (adalUserMismatchConnectionException != null)
                    {
                        ConnectionManager.IsReady = false;
                        ConnectionManager.DataSource.UserCancelled = true;

                        UIService.ShowErrorMessage(string.Format(MsgResources.ConnectionFailedDueToMismatchOfUsersDuringTheAuthenticationProcess, adalUserMismatchConnectionException.RequestedUser, adalUserMismatchConnectionException.ReturnedUser));

                        return;
                    }

                    // If the user picks Retry in the schema dialog, a refresh is queued that
                    // clears UserCancelled and reloads the connections.
                    if (IsException<DisconnectConnectionException>(e))
                    {
                        ConnectionManager.IsReady = false;
                        ConnectionManager.DataSource.UserCancelled = true;

                        if (UIService.ShowSchemaError(e) == DialogResult.Retry)
                        {
                            ThreadManager.Push(() =>
                            {
                                DataSourceManager.DataSource.UserCancelled = false;
                                ActionService.RefreshConnections(false, false, false, true, true);
                            }, 100);
                        }

                        return;
                    }

                    // When the go-offline prompt is disabled, the flow stops here and the
                    // connection state is left as it was.
                    if (UIService.DisablePromptGoOffline)
                    {
                        return;
                    }

                    // Loads the offline security data first, because the custom security policy
                    // below is read from the offline engine's user.
                    OfflineManager.LoadSecurity(connectionDataSource);

                    var offlineEngine = DataSourceManager.DataSource.OfflineEngine;
                    CustomSecurity cs = null;
                    if (offlineEngine != null)
                    {
                        cs = SerializationManager.LoadObjectFromString<CustomSecurity>(offlineEngine.User?.UserSecurity?.CustomSecurity);
                    }

                    // When no custom security can be read, going offline is allowed. It is blocked
                    // only when the policy says Disabled or PromptUser, which skip this block and
                    // lead to the dialog without the offline choice.
                    if (cs == null || (cs.OfflineMode != OfflineMode.Disabled && cs.OfflineMode != OfflineMode.PromptUser))
                    {
                        if (OfflineManager.OfflineModeAvailable(connectionDataSource))
                        {
                            // A plain user cancel only sets the data source offline if it was in
                            // the middle of going online, then marks the data source cancelled.
                            if (IsException<UserCancelConnectionException>(e) && !IsException<TryGoOfflineException>(e))
                            {
                                if (connectionDataSource.IsGoingOnline)
                                {
                                    OfflineManager.GoOffline(connectionDataSource, true);
                                }

                                ConnectionManager.DataSource.UserCancelled = true;
                                return;
                            }

                            // An explicit GoOfflineException, the data source's auto-offline
                            // setting, or a kept offline mode all switch offline without the
                            // dialog. With DisablePrompt set, the GoOffline call is skipped, but
                            // the connection is still marked ready.
                            var goOfflineException = ErrorManager.AsException<GoOfflineException>(e);
                            if (goOfflineException != null || (connectionDataSource.AutoGoOffline || RepositoryManager.KeepOfflineMode))
                            {
                                if (goOfflineException == null || !goOfflineException.DisablePrompt)
                                {
                                    OfflineManager.GoOffline(connectionDataSource, true);
                                }

                                ConnectionManager.IsReady = true;
                                return;
                            }

                            // Restores the main window before the dialog; if the application went
                            // offline in the meantime, no dialog is shown.
                            bool restored = UIService.RestoreApplication(UIService.FrmMain, false);

                            if (OfflineManager.IsOffline)
                            {
                                return;
                            }

                            // OK leaves the connection not ready and marked as cancelled; Yes
                            // marks it ready and goes offline. Any other result changes nothing
                            // here.
                            switch (UIService.ShowUnableToConnectToDataSource(connectionDataSource, e, message, true, largeMode))
                            {
                                case DialogResult.OK:
                                    ConnectionManager.IsReady = false;
                                    ConnectionManager.DataSource.UserCancelled = true;
                                    break;
                                case DialogResult.Yes:
                                    ConnectionManager.IsReady = true;
                                    OfflineManager.GoOffline(connectionDataSource, true);
                                    break;
                            }

                            return;
                        }
                    }

                    // When offline is not available, a plain user cancel needs no dialog; the data
                    // source is only marked as cancelled.
                    if (IsException<UserCancelConnectionException>(e) && !IsException<TryGoOfflineException>(e))
                    {
                        ConnectionManager.DataSource.UserCancelled = true;
                        return;
                    }

                    // This dialog passes false for the offline choice, and the connection is
                    // always left not ready and cancelled afterwards.
                    var result = UIService.ShowUnableToConnectToDataSource(connectionDataSource, e, message, false, largeMode);
                    ConnectionManager.IsReady = false;
                    ConnectionManager.DataSource.UserCancelled = true;
                }

                finally
                {
                    // UserCancelled is cleared through a delayed push, not at once, so code
                    // running right after this flow still sees the cancel. The null check covers a
                    // data source that has been removed in the meantime.
                    ThreadManager.Push(() =>
                    {
                        if (ConnectionManager.DataSource != null)
                        {
                            ConnectionManager.DataSource.UserCancelled = false;
                        }
                    }, 100);
                }
            });
        }

        /// <summary>
        /// Shows the schema error through ThreadManager.Invoke; the data source argument is not
        /// used.
        /// </summary>
        public static void ProcessSchemaException(BaseConnectionDataSource connectionDataSource, Exception e)
        {
            ThreadManager.Invoke(() => UIService.ShowSchemaError(e));
        }

        /// <summary>
        /// Decides whether the exception passed through the application's own code by searching the
        /// lowercased stack trace for the "daldevel.", "remotedesktopmanager." or "kernel."
        /// prefixes. A null exception or a missing stack trace returns false.
        /// </summary>
        public static bool StackContainsApplicationCode(Exception exception)
        {
            if (exception == null)
            {
                return false;
            }

            var stackTrace = exception.StackTrace != null ? exception.StackTrace.ToLower() : string.Empty;
            return stackTrace.Contains("daldevel.") || stackTrace.Contains("remotedesktopmanager.") || stackTrace.Contains("kernel.");

        }

        /// <summary>
        /// Handles argument errors raised while setting HTTP request headers by treating them as a lost connection.
        /// </summary>
        /// <param name="exception">Exception that happened</param>
        private static bool RDHandleError(Exception exception)
        {
            // Matching needs both an ArgumentException in the chain and the HTTP header-setter
            // frame in the outer exception's own stack trace.
            if (IsException<ArgumentException>(exception) && exception.StackTrace.Contains("System.Net.Http.Headers.HttpRequestHeaders.SetHeaderValue"))
            {
                bool ignore = LogManager.LogDebug(exception);
                // Wrapped the same way as the closed-connection case in HandleError, so the
                // offline flow treats it as a reason to try going offline.
                exception = new TryGoOfflineException(exception.Message, exception);
                ProcessConnectionException(DataSourceManager.DataSource, exception);
                return true;
            }

            return false;
        }
    }
}
