/*
 * Exposes application state and startup calls by forwarding them to ApplicationManager,
 * NetworkHelper and services reached through Kernel; apart from the constant ServiceName, its
 * members hold no logic or state, so each value is read fresh on every access.
 */
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using System;
namespace Daldevel.RemoteDesktopManager.Services
{
    public class ApplicationService : IApplicationService
    {
        #region Propertiesregion

        public string ApplicationName => ApplicationManager.ApplicationName;

        public IApplicationDescriptor Descriptor => ApplicationManager.Descriptor;

        public bool Is64Bit => ApplicationManager.Is64Bit;

        public bool IsInternetConnected => NetworkHelper.IsInternetConnected;

        public bool IsProfileEnabled => Kernel.ProfileService.IsEnabled;

        public bool IsRemoteDesktopManager => ApplicationManager.IsRemoteDesktopManager;

        public string MemoryUsageText => ApplicationManager.MemoryUsageText;

        public string RunningSinceText => ApplicationManager.RunningSinceText;

        /// <summary>
        /// Fixed string rather than a forwarded value, so it does not depend on application state.
        /// </summary>
        public string ServiceName => "Application";

        /// <summary>
        /// True only when the lock service reports unlocked and the option to disable AppleScript
        /// is off; either one alone turns support off.
        /// </summary>
        public bool SupportAppleScript => !Kernel.LockService.IsLocked && !Kernel.OptionService.DisableAppleScript;

        public string Version => ApplicationManager.Version;

        public bool IsDVLSConsole => ApplicationManager.IsDVLSConsole;

        #endregion
        #region Functionsregion

        /// <summary>
        /// The nullable result is passed back unchanged, so ApplicationManager alone decides what
        /// null or a value means.
        /// </summary>
        public int? InitializePhaseOne(string[] args) => ApplicationManager.InitializePhaseOne(args);
        public void InitializePhaseTwo(string[] args) => ApplicationManager.InitializePhaseTwo(args);
        public bool IsProfileLevel(ProfilerLevel level) => Kernel.ProfileService.IsProfilerLevel(level);
        public int OpenOtherInstance(string[] args) => ApplicationManager.OpenOtherInstance(args);

        #endregion
    }
}
