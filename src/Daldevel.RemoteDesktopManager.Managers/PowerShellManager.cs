/*
 * Holds a process-wide flag and an entry point for opening a cmdlet, which always fails on this
 * platform.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class PowerShellManager
    {
        private const string REGISTRY_KEY = @"SOFTWARE\Wow6432Node\Microsoft\PowerShell\1\PowerShellSnapIns\{0}";

        private const string MODULE_NAME = "ModuleName"; 

        private static bool _isPowerShell;

        /// <summary>
        /// Static state shared by every caller, so a value set anywhere is seen everywhere.
        /// </summary>
        public static bool IsPowerShell
        {
            get { return _isPowerShell; }
            set { _isPowerShell = value; }
        }

        /// <summary>
        /// Always throws PlatformNotSupportedException.
        /// </summary>
        public static void OpenCmdLet()
        {
            throw new PlatformNotSupportedException();
        } 
    }
}
