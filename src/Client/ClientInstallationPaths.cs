/*
 * Builds the macOS lookup description for the Microsoft Remote Desktop client, and wraps the
 * SystemConfiguration dynamic store through P/Invoke. MSRDP packs a bundle-relative executable
 * path, the Applications folder to search, the accepted bundle names, a label, a process name and
 * icons into one InstallationPathInfo. SCDynamicStore creates a store once in its constructor and
 * then reads raw values from it by key.
 */
using Core.Graphics;
using Daldevel.RemoteDesktopManager;
using static Daldevel.RemoteDesktopManager.Kernel;
using Foundation;
using System;
using System.Runtime.InteropServices;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business;
using Core;

namespace Client
{
    // Automatic search of application location

    public class ClientInstallationPaths
    {
        #region Private Methods

        //Path fragments that should have same path on Mac.
        private static readonly string _Applications = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

        /// <summary>
        /// Handed to InstallationPathInfo as the process name of the RDP client.
        /// </summary>
        private static readonly string _proc = "RDC";

        #endregion

        #region Public Methods

        /// <summary>
        /// Links this lookup to the RDP connection type descriptor.
        /// </summary>
        [ClientForConnectionTypeAttribute(typeof(RDPConnectionTypeDescriptor))]
        public static InstallationPathInfo MSRDP
        {
            get
            {
                // The executable sits inside an app bundle nested within the outer bundle's
                // SharedSupport folder, so the path goes through two .app levels.
                var path = @"Remote Desktop Connection.app/Contents/SharedSupport/app/Remote Desktop Connection.app/Contents/MacOS/RDC";
                // Every read builds a new InstallationPathInfo and picks up the localized label as
                // it is at that moment.
                return new InstallationPathInfo(string.Empty, path, ConnectionType.MicrosoftRemoteDesktop, "Remote Desktop Connection",
                    new[] { _Applications }, new[] { "Remote Desktop Connection.app", "Microsoft Remote Desktop.app", "Microsoft Remote Desktop Beta.app" }, LocalizationManager.Resources.MstscInstallationPathLabel,
                    string.Empty, _proc, ImageResources.SessionRDPSmall, ImageResources.SessionRDPLarge);
            }
        }


        #endregion
    }


    [Register("SCDynamicStore")]
    public class SCDynamicStore
    {
        internal IntPtr handle;

        [DllImport("/System/Library/Frameworks/SystemConfiguration.framework/SystemConfiguration")]
        extern static IntPtr SCDynamicStoreCreate(IntPtr allocator, IntPtr name, IntPtr callout, IntPtr context);

        [DllImport("/System/Library/Frameworks/SystemConfiguration.framework/SystemConfiguration", EntryPoint = "SCDynamicStoreCopyValue")]
        extern static IntPtr _CopyValue(IntPtr store, IntPtr key);

        public SCDynamicStore(string name)
        {
            if (name is null)
                throw new ArgumentNullException(nameof(name));

            // The null allocator, callout and context give the default allocator and no change
            // callback.
            handle = SCDynamicStoreCreate(IntPtr.Zero, new CoreFoundation.CFString(name).Handle, IntPtr.Zero, IntPtr.Zero);
        }

        public IntPtr Handle => handle;

        public IntPtr CopyValue(string key)
        {
            if (key is null)
                throw new ArgumentNullException(nameof(key));

            // The value comes from a CoreFoundation Copy function, so the caller owns the returned
            // reference and must release it.
            return _CopyValue(Handle, new CoreFoundation.CFString(key).Handle);
        }
    }
}
