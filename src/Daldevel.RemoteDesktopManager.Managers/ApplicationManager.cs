/*
 * Holds process-wide application state and the startup and shutdown sequence. Startup runs in two
 * steps: InitializePhaseOne prepares the working directory and localization, may hand control to
 * an instance that is already running, and loads options; InitializePhaseTwo then starts the UI,
 * the proxy and the periodic state refresh. Dispose undoes some of this at exit. Several
 * properties read the active client's ApplicationDescriptor to tell which kind of application is
 * running.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Foundation;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{

    public static partial class ApplicationManager
    {
        /// <summary>
        /// Native macOS accessibility check, bound directly from the ApplicationServices framework.
        /// </summary>
        [DllImport("/System/Library/Frameworks/ApplicationServices.framework/ApplicationServices")]
        static extern bool AXIsProcessTrustedWithOptions(IntPtr optionsDict);

        private static readonly DateTime startDateTime;
        private static bool inDesign = false;
        private static bool _isClosing;

        /// <summary>
        /// The start time is taken on the first use of this class, not at process start. InDesign
        /// stays true until InitializePhaseOne clears it.
        /// </summary>
        static ApplicationManager()
        {
            startDateTime = DateTime.Now;
            inDesign = true;
        }

        public static bool CheckAssistiveAccessEnabled()
        {
            // Passing the prompt option as true lets the system ask the user to grant
            // accessibility access when the process is not yet trusted. The return value tells
            // whether the process is already trusted.
            return AXIsProcessTrustedWithOptions(NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), NSObject.FromObject("AXTrustedCheckOptionPrompt")).Handle);
        }

        /// <summary>
        /// Allow to dispose some things in the application.
        /// </summary>
        public static void Dispose()
        {
            string tempDir = FileManager.TempDirectory;

            // The temporary directory is cleared but its "Preserved" subfolder is excluded, so
            // anything kept there survives the cleanup.
            bool ret = FileUtils.DeleteDirectory(tempDir, true, true, true, false, new string[0], new string[0], new[] { Path.Combine(tempDir, "Preserved") });

            RemoteDesktopManagerProxy.Stop();

            BackupManager.ForcePendingBackup();

            try
            {
                // Only data sources that are currently logged in are logged off. Any exception
                // stops the loop for the rest, and it is shown to the user only when
                // DEBUG_APPLICATION is set.
                foreach (BaseConnectionDataSource c in ConnectionManager.DataSources)
                {
                    if (!c.IsLogged)
                    {
                        continue;
                    }

                    c.Logoff(true);
                }
            }
            catch (Exception ex)
            {
                if (RemoteDesktopManager.Consts.DEBUG_APPLICATION)
                {
                    UIService.ShowErrorMessage(ex.ToString());
                }
            }

        }

        /// <summary>
        /// Ensure that the current directory of the application is set to the Application Path even after
        /// loading some unmanaged dlls.
        /// </summary>
        public static void EnsureApplicationCurrentDirectory()
        {
            var directory = Path.GetDirectoryName(FileManager.ExecutablePath);

            if (string.IsNullOrEmpty(directory))
            {
                // If FileManager gives no executable directory, the directory of the current
                // process's main module is used instead.
                directory = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            }

            Directory.SetCurrentDirectory(StringUtils.NullToEmpty(directory));
        }

        public static string ApplicationName
        {
            get { return Descriptor.ApplicationName; }
        }

        public static IConnectionTypeDescriptor[] ConnectionTypeDescriptors
        {
            get
            {
                // A new array is built on each read, in this order: connection types, then session
                // tools, then credential types.
                List<IConnectionTypeDescriptor> descriptors = new List<IConnectionTypeDescriptor>();

                descriptors.AddRange(ConnectionTypeManager.Descriptors);

                descriptors.AddRange(SessionToolTypeManager.Descriptors);
                descriptors.AddRange(CredentialTypeManager.Descriptors);

                return descriptors.ToArray();
            }
        }

        public static ApplicationDescriptor Descriptor
        {
            get { return RemoteDesktopManager.Services.Application.ActiveClient.ApplicationDescriptor; }
        }

        public static bool InDesign
        {
            get { return inDesign; }
            internal set { inDesign = value; }
        }

        private static int initialHttpBrowserLinkerPort;

        public static int InitialHttpBrowserLinkerPort
        {
            get { return initialHttpBrowserLinkerPort; }
            set { initialHttpBrowserLinkerPort = value; }
        }

        private static bool initialSupportsAutomaticGraphicsSwitching = false;

        public static bool InitialSupportsAutomaticGraphicsSwitching
        {
            get { return initialSupportsAutomaticGraphicsSwitching; }
            set { initialSupportsAutomaticGraphicsSwitching = value; }
        }

        public static bool Is32Bit
        {
            get { return SystemUtils.RunningInX86; }
        }

        public static bool Is64Bit
        {
            // Is32Bit and Is64Bit are always opposites, and both come from the same SystemUtils
            // check.
            get { return !SystemUtils.RunningInX86; }
        }

        public static bool IsAgent
        {
            get { return Descriptor.ApplicationType == ApplicationType.Agent; }
        }

        public static bool IsBRAROVANConsole
        {
            get { return Descriptor.ApplicationType == ApplicationType.BRAROVANConsole; }
        }

        public static bool IsClosing
        {
            get { return _isClosing; }
            set { _isClosing = value; }
        }

        public static bool IsMac
        {
            get
            {
                // The platform enum is cast to int and compared against three raw values.
                var p = (int)Environment.OSVersion.Platform;
                return (p == 4) || (p == 6) || (p == 128);
            }
        }

        public static bool IsHubImporter
        {
            get { return Descriptor.ApplicationType == ApplicationType.DaldevelHub; }
        }

        public static bool IsRemoteDesktopManager
        {
            get { return Descriptor.ApplicationType == ApplicationType.RemoteDesktopManager; }
        }

        public static string MemoryUsageText
        {
            get
            {
                return string.Format(UIResources.lblMemoryUsageValue, BusinessHelper.CurrentMemoryUsage,
                    UIResources.lblMB);
            }
        }

        public static string RunningSinceText
        {
            // The elapsed time is measured from StartDateTime, which is set in the static
            // constructor.
            get { return string.Format(UIResources.lblRunningSinceValue, FormatManager.FormatTimeSpan(DateTime.Now - StartDateTime)); }
        }

        public static DateTime StartDateTime
        {
            get { return startDateTime; }
        }

        public static string Version
        {
            get { return Consts.ApplicationVersion; }
        }

        public static void Exit()
        {
            RemoteDesktopManager.Services.Application.Shutdown();
        }

        /// <summary>
        /// A null return means startup should go on to InitializePhaseTwo. An int return is the
        /// exit code from passing control to an instance that is already running.
        /// </summary>
        public static int? InitializePhaseOne(string[] args)
        {
            InDesign = false;

            AppDomain domain = AppDomain.CurrentDomain;

            EnsureApplicationCurrentDirectory();

            LocalizationManager.Initialize();

            // check if there already an instance running
            if (!OptionManager.AllowMultiInstance)
            {
                InstanceManager.OneInstance = true;
                InstanceManager.InstanceName = ApplicationName;

                // The single-instance check only runs when no arguments are given, and it is
                // skipped under PowerShell. When CheckInstance(true) returns false, this process
                // forwards to the other instance and stops here.
                if (ArrayUtils.IsNullOrEmpty(args))
                {
                    if (!PowerShellManager.IsPowerShell && !InstanceManager.CheckInstance(true))
                    {
                        return OpenOtherInstance(args);
                    }
                }
            }

            // Options are loaded only after the instance check, so a process that forwards to
            // another instance returns before loading them.
            OptionManager.LoadOptions();

            return null;
        }


        public static void InitializePhaseTwo(string[] args)
        {
            RemoteCommandDispatcherInitializer.Initialize();


            LockService.EnsureLockedIfNeeded();

            UIService.Initialize();

            // Under PowerShell the proxy is not started, just as phase one skips the instance
            // check there.
            if (!PowerShellManager.IsPowerShell)
            {
                RemoteDesktopManagerProxy.Start();
            }

            // The auto-refresh of connection states is registered as a repeating tick keyed by the
            // ConnectionStateManager type name, and its interval comes from the loaded options.
            TickManager.AddRepeatTickAction(typeof(ConnectionStateManager).Name, OptionManager.Options.AutoRefreshStateInterval, 30, ConnectionStateManager.TickAutoRefresh, true);
        }

        public static int OpenOtherInstance(string[] args)
        {
            try
            {
                // The debug log only records whether arguments are being sent. Each argument is
                // then logged separately at the lower ExtraLow level.
                if (ArrayUtils.IsNotEmpty(args))
                {
                    LogManager.LogDebug("Sending args to other instance", DebugLevel.DebugLow);
                }
                else
                {
                    LogManager.LogDebug("Sending ''no args'' to other instance", DebugLevel.DebugLow);
                }

                for (int i = 0; i < args.Length; i++)
                {
                    LogManager.LogDebug(string.Format("Args[{0}]: {1}", i, args[i]), DebugLevel.DebugExtraLow);
                }

                RemoteDesktopManagerCommunicator.Open(args);

                LogManager.LogDebug("Other instance open", DebugLevel.DebugExtraLow);

                return 0;
            }
            catch (Exception ex)
            {
                // Any exception while forwarding is logged and turned into the exit code -1, while
                // success returns 0.
                var handled = LogManager.LogDebug(ex);
                return -1;
            }
        }
    }
}
