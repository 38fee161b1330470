/*
 * Resolves application installation paths by forwarding configuration checks and path lookups to
 * InstallationPathManager, except the full-path lookup, which asks the macOS shared workspace
 * directly.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class InstallationPathService : IInstallationPathService
    {
        #region Constructors
        #endregion
        #region Properties

        public string ServiceName => "Plugin";
        public string SkypeApplicationName => "com.skype.skype";

        #endregion
        #region Functions

        public bool EnsureConfigured(string name, bool prompt = true) => InstallationPathManager.EnsureConfigured(name, prompt);
        /// <summary>
        /// NSWorkspace resolves the application name to its bundle path and returns null when no
        /// matching application is found.
        /// </summary>
        public string GetFullPathForApplication(string applicationName) => AppKit.NSWorkspace.SharedWorkspace.FullPathForApplication(applicationName);
        public string GetPath(string name, bool fullPath, bool withDefault, bool select) => InstallationPathManager.GetPath(name, fullPath, withDefault, select);
        public string[] GetPaths(Business.InstallationPathInfo installationPathInfo, bool fullPath, bool withDefault) => InstallationPathManager.GetPaths(installationPathInfo, fullPath, withDefault);

        #endregion
    }
}
