/*
 * Helpers for the Microsoft RDP client: finding the installed client and reading its version, and
 * turning connection settings into the numeric or string values of the Client constants. Most
 * conversions are switches with a fallback, and each Friendly method formats the converted number
 * as text. Keyboard layouts are matched through an eight-digit lowercase hex form of each
 * culture's KeyboardLayoutId. UpdateGatewayCreds copies gateway settings from a chained RDP
 * connection into the connection being opened.
 */
using System;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using AppKit;
using Foundation;
using Microsoft.Win32;

using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.Utils;
using Core;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    internal static class RDPUtility
    {
        public class ConnectionInfoFromWinformMigration
        {
            public string ServerName { get; set; }
            public string UserName { get; set; }
        }

        /// <summary>
        /// Stays -1 until SetClearCredentialsDelay sets it to DefaultClearCredentialsDelay (120);
        /// nothing here resets it.
        /// </summary>
        public static int ClearCredentialsDelay { get; private set; } = -1;
        public static readonly int DefaultClearCredentialsDelay = 120;

        /// <summary>
        /// False when the client path is not an existing directory, its property list cannot be
        /// read, or the version entry is missing; otherwise true when the major version is 6 or
        /// more, e.g. "10.2.1" gives 10 and true. Version.Parse throws on a malformed version
        /// string.
        /// </summary>
        public static bool IsCredSSPSupported
        {
            get
            {
                if (!Directory.Exists(FullAddressService))
                    return false;

                NSDictionary infoDictionary = NSDictionary.FromFile(FullAddressService + "/INFO_PLIST_PATH");
                if (infoDictionary == null)
                {
                    LogService.LogSilentError("Unable to read the RDP client information.");
                    return false;
                }

                NSObject versionValue;
                if (!infoDictionary.TryGetValue(new NSString("VERSION_KEY"), out versionValue))
                {
                    LogService.LogSilentError("Unable to find the RDP client version.");
                    return false;
                }

                return Version.Parse(versionValue.ToString()).Major >= 6;
            }
        }

        /// <summary>
        /// Joins the RDP client's installation path with the first of its check file names;
        /// IsCredSSPSupported and RDPClientVersion both test this path.
        /// </summary>
        public static string FullAddressService
        {
            get
            {
                return System.IO.Path.Combine(Daldevel.RemoteDesktopManager.Managers.InstallationPathManager.GetPath(Client.ClientInstallationPaths.MSRDP.Name, true, true, false), Client.ClientInstallationPaths.MSRDP.CheckFileNames[0]);
            }
        }

        public static string RDPClientVersion
        {
            get
            {
                // Empty unless the path exists as a file.
                if (File.Exists(FullAddressService))
                {
                    return FileVersionInfo.GetVersionInfo(FullAddressService).ProductVersion;
                }

                return string.Empty;
            }
        }

        public static string GetAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
                return address;

            return "rdp://" + BusinessHelper.TrimPort(address);
        }

        public static void SetClearCredentialsDelay()
        {
            ClearCredentialsDelay = DefaultClearCredentialsDelay;
        }

        /// <summary>
        /// Values outside the three known constants fall back to None; AuthenticationLevelToUint
        /// maps each level back to the same constant.
        /// </summary>
        public static AuthentificationLevel AuthenticationLevelFromUint(uint value)
        {
            switch (value)
            {
                case Client.ClientRDPSecurity.RDPAuthenticationNotDemanded:
                    return AuthentificationLevel.None;
                case Client.ClientRDPSecurity.RDPAuthenticationDemanded:
                    return AuthentificationLevel.Require;
                case Client.ClientRDPSecurity.RDPAuthenticationAttempted:
                    return AuthentificationLevel.Attempt;
            }
            return AuthentificationLevel.None;
        }



        public static string AuthenticationLevelFriendly(AuthentificationLevel value)
        {
            return AuthenticationLevelToUint(value).ToString();
        }
        public static uint AuthenticationLevelToUint(AuthentificationLevel value)
        {

            switch (value)
            {
                case AuthentificationLevel.None:
                    return Client.ClientRDPSecurity.RDPAuthenticationNotDemanded;
                case AuthentificationLevel.Require:
                    return Client.ClientRDPSecurity.RDPAuthenticationDemanded;
                case AuthentificationLevel.Attempt:
                    return Client.ClientRDPSecurity.RDPAuthenticationAttempted;
            }
            return Client.ClientRDPSecurity.RDPAuthenticationNotDemanded;
        }

        /// <summary>
        /// Only DefaultBoolean.Yes gives "1"; every other value, including any default or unset
        /// state, gives "0".
        /// </summary>
        public static string DefaultBooleanFriendly(DefaultBoolean value)
        {
            if (value == DefaultBoolean.Yes)
            {
                return "1";
            }
            return "0";
        }

        public static string DefaultBooleanFriendly(bool value)
        {
            if (value)
            {
                return "1";
            }
            return "0";
        }

        /// <summary>
        /// Unlisted values fall back to 24, so ScreenColorToFriendlyName then reports "24"; e.g.
        /// Color_256 gives 8.
        /// </summary>
        public static int ScreenColorToInt(ScreenColor value)
        {
            switch (value)
            {
                case ScreenColor.Color_256:
                    return 8;
                case ScreenColor.HighColor_15:
                    return 15;
                case ScreenColor.HighColor_16:
                    return 16;
                case ScreenColor.TrueColor_24:
                    return 24;
                case ScreenColor.TrueColor_32:
                    return 32;
                default:
                    return 24;
            }
        }

        public static string ScreenColorToFriendlyName(ScreenColor value)
        {
            return ScreenColorToInt(value).ToString();
        }

        #region Property section

        /// <summary>
        /// These converters return the enum's underlying integer unchanged, so the numbers produced
        /// are whatever the enum definitions assign.
        /// </summary>
        public static int GetNetworkConnectionType(RDPNetworkConnectionType network)
        {
            return (int)network;
        }

        public static int GetGatewayCredentialsSource(RDPGatewayCredentialsSource value)
        {
            return (int)value;
        }

        public static int GetGatewayUsageMethod(RDPGatewayUsageMethod value)
        {
            return (int)value;
        }

        public static int GetVideoPlaybackMode(RDPVideoPlaybackMode value)
        {
            return (int)value;
        }

        public static int GetGatewayProfileUsageMethod(RDPGatewayProfileUsageMethod value)
        {
            return (int)value;
        }

        /// <summary>
        /// OnRemoteComputer and any unlisted value both map to InputEventsAtAllTimes.
        /// </summary>
        public static int GetKeyboardHook(KeyboardHook value)
        {
            switch (value)
            {
                case KeyboardHook.OnRemoteComputer:
                    return Client.ClientRDPBehavior.InputEventsAtAllTimes;
                case KeyboardHook.OnLocalComputer:
                    return Client.ClientRDPBehavior.InputEventsAtTheRemote;
                case KeyboardHook.OnlyWhenInFullScreenMode:
                    return Client.ClientRDPBehavior.InputEventsWhenUsingTheFullScreen;
                default:
                    return Client.ClientRDPBehavior.InputEventsAtAllTimes;
            }
        }

        public static string KeyboardHookFriendly(KeyboardHook value)
        {
            return GetKeyboardHook(value).ToString();
        }

        /// <summary>
        /// One row per culture, with ID set to KeyboardLayoutId as eight lowercase hex digits (1033
        /// becomes "00000409"), DisplayName and culture Name. Cultures sharing a layout id produce
        /// rows with the same ID.
        /// </summary>
        public static DataTable GetKeyboardLayouts()
        {
            DataTable data = new DataTable();
            data.Columns.Add("ID", typeof(string));
            data.Columns.Add("LanguageName", typeof(string));
            data.Columns.Add("LocalizeName", typeof(string));
            foreach (CultureInfo c in CultureInfo.GetCultures(CultureTypes.AllCultures))
                data.Rows.Add(c.KeyboardLayoutId.ToString("x8").PadLeft(8, "0".ToCharArray()[0]), c.DisplayName, c.Name);

            return data;
        }

        /// <summary>
        /// The key must use the same lowercase eight-digit form as GetKeyboardLayouts, since the
        /// comparison is case-sensitive; the first culture with a matching id wins, and an empty or
        /// unmatched key gives the invariant culture's layout id.
        /// </summary>
        public static int GetKeyboardLayoutFromKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return CultureInfo.InvariantCulture.KeyboardLayoutId;
            else
                foreach (CultureInfo c in CultureInfo.GetCultures(CultureTypes.AllCultures))
                    if (c.KeyboardLayoutId.ToString("x8").PadLeft(8, "0".ToCharArray()[0]) == key)
                        return c.KeyboardLayoutId;

            return CultureInfo.InvariantCulture.KeyboardLayoutId;
        }

        /// <summary>
        /// Uses the same matching as GetKeyboardLayoutFromKey but returns the culture's display
        /// name; empty or unmatched keys give "Default" in English and the localized lblDefault
        /// otherwise.
        /// </summary>
        public static string GetKeyboardLayoutDisplayNameFromKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return RDMCore.Language == "en" ? "Default" : UIResources.lblDefault;
            else
                foreach (CultureInfo c in CultureInfo.GetCultures(CultureTypes.AllCultures))
                    if (c.KeyboardLayoutId.ToString("x8").PadLeft(8, "0".ToCharArray()[0]) == key)
                        return c.DisplayName;

            return RDMCore.Language == "en" ? "Default" : UIResources.lblDefault;
        }

        public static string GetRedirectKeys()
        {
            return string.Empty;
        }

        /// <summary>
        /// Inverse of GetSoundHook for its three constants; AudioPlayedOnTheRemote and any unknown
        /// value both become ToLocalComputer.
        /// </summary>
        public static SoundHook SoundHookFromInt(int value)
        {
            switch (value)
            {
                case Client.ClientRDPBehavior.AudioPlayedOnTheClient:
                    return SoundHook.ToRemoteComputer;
                case Client.ClientRDPBehavior.AudioDonNotPlay:
                    return SoundHook.ToneFromThePC;
            }
            return SoundHook.ToLocalComputer;
        }

        public static int GetSoundHook(SoundHook value)
        {
            switch (value)
            {
                case SoundHook.ToLocalComputer:
                    return Client.ClientRDPBehavior.AudioPlayedOnTheRemote;
                case SoundHook.ToRemoteComputer:
                    return Client.ClientRDPBehavior.AudioPlayedOnTheClient;
                case SoundHook.ToneFromThePC:
                    return Client.ClientRDPBehavior.AudioDonNotPlay;
                default:
                    return Client.ClientRDPBehavior.AudioPlayedOnTheRemote;
            }
        }

        public static string GetSoundHookFriendly(SoundHook value)
        {
            return GetSoundHook(value).ToString();
        }

        /// <summary>
        /// Returns the stored window position string as is; the mode argument is not consulted.
        /// </summary>
        public static string GetWindowPositionString(Connection connection, OpenConnectionMode mode)
        {
            return connection.RDP.Winposstr;
        }

        /// <summary>
        /// Does nothing when the id is empty, the connection has no RDP settings, or the chained
        /// connection is missing or not RDPConfigured.
        /// </summary>
        public static void UpdateGatewayCreds(Connection connection, string id)
        {
            if (string.IsNullOrEmpty(id) || connection.RDP == null)
                return;

            //ID is a chained connection id.  Move gateway properties into this connection
            var chainedConn = ConnectionManager.FindConnection(id);
            if (chainedConn == null || chainedConn.ConnectionType != ConnectionType.RDPConfigured)
                return;

            // Prepare credentials before accessing connection secure properties in chained connections
            chainedConn = ConnectionService.Prepare(chainedConn, true);

            // Gateway settings are overwritten unconditionally with the chained connection's
            // values, even empty ones.
            connection.RDP.GatewayCredentialConnectionID = chainedConn.RDP.GatewayCredentialConnectionID;
            connection.RDP.GatewayCredentialsSource = chainedConn.RDP.GatewayCredentialsSource;
            connection.RDP.GatewayDomain = chainedConn.RDP.GatewayDomain;
            connection.RDP.GatewayHostname = chainedConn.RDP.GatewayHostname;
            connection.RDP.GatewayPassword = chainedConn.RDP.GatewayPassword;
            connection.RDP.GatewayPersonalConnectionID = chainedConn.RDP.GatewayPersonalConnectionID;
            connection.RDP.GatewayProfileUsageMethod = chainedConn.RDP.GatewayProfileUsageMethod;
            connection.RDP.GatewayUsageMethod = chainedConn.RDP.GatewayUsageMethod;
            connection.RDP.GatewayUserName = chainedConn.RDP.GatewayUserName;
            connection.RDP.PingForGateway = chainedConn.RDP.PingForGateway;

            // The redirection flag can only be switched on here, never off, and load balance info
            // and workspace id are filled only when empty, so the connection's own values take
            // precedence.
            if (!connection.RDP.UseRedirectionServerName)
                connection.RDP.UseRedirectionServerName = chainedConn.RDP.UseRedirectionServerName;

            if (string.IsNullOrEmpty(connection.RDP.LoadBalanceInfo))
                connection.RDP.LoadBalanceInfo = chainedConn.RDP.LoadBalanceInfo;

            if (string.IsNullOrEmpty(connection.RDP.WorkspaceId))
                connection.RDP.WorkspaceId = chainedConn.RDP.WorkspaceId;
        }

        /// <summary>
        /// Only NativeShell110 selects RDP80; AutoDetect, RDP70 and any other value select RDP70.
        /// </summary>
        public static Core.ClientSpec GetClientSpec(RDPClientSpec nativeClient)
        {
            switch (nativeClient)
            {
                case RDPClientSpec.AutoDetect:
                    return Core.ClientSpec.RDP70;
                case RDPClientSpec.RDP70:
                    return Core.ClientSpec.RDP70;
                case RDPClientSpec.NativeShell110:
                    return Core.ClientSpec.RDP80;
                default:
                    return Core.ClientSpec.RDP70;
            }

        }
        #endregion //Property section

        /// <summary>
        /// Returns an empty string when the registry lists no certificate hosts, dropping the given
        /// hostname. Otherwise it starts from the hostname and appends each new host name after
        /// ";". The check is a substring test, so a name contained in the text already built is
        /// skipped: hostname "a" with hosts "b" and "a" gives "a;b".
        /// </summary>
        private static string MergeCertHostnames(RegistryKey key, string hostname)
        {
            string combinedHosts = hostname;
            string[] certHosts = RegistryUtils.GetKeyNames(key, "CERT_HOSTS_KEY");
            if (ArrayUtils.IsNullOrEmpty(certHosts))
            {
                return string.Empty;
            }
            foreach (string certHost in certHosts)
            {
                if (!string.IsNullOrEmpty(certHost))
                {
                    string certHostName = RegistryUtils.GetStringValue(key, "CERT_HOST_KEY_PREFIX" + certHost, "LanguageName");
                    if (!string.IsNullOrEmpty(certHostName) && !combinedHosts.Contains(certHostName))
                    {
                        if (string.IsNullOrEmpty(combinedHosts))
                        {
                            combinedHosts += certHostName;
                        }
                        else
                        {
                            combinedHosts += ";" + certHostName;
                        }
                    }
                }
            }
            return combinedHosts;
        }

    }
}
