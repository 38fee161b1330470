/*
 * Opens sessions of an external macOS terminal application by starting its bundled executable with
 * command-line switches. The switches are built from a configuration that arrives as an XML
 * string. Each method parses that string with SecureCRTConfiguration.FromXml, and the username and
 * password setters serialize it back with ToXml, so the XML is the only state carried between
 * calls. Host lookup uses the shared sessions directory when the configuration names one.
 * Otherwise it uses the local folder read from the user's preference plist, then scans that
 * session's .ini file for the hostname line. Identity, images and capability flags are fixed
 * values.
 */
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace RemoteDesktopManager.AddOn
{
    public class SecureCRTAddOn : BaseSessionAddOn4
    {
        /// <summary>
        /// AddOnID parses this text into a Guid on every read, so it must remain a valid Guid
        /// string or that property throws.
        /// </summary>
        public const string ADDON_ID = "{7B177B79-1C21-453c-A7B8-64C523C21CDE}";

        /// <summary>
        /// This path is relative to the application bundle; ConnectExternal combines it with the
        /// installation path to reach the binary inside the bundle.
        /// </summary>
        private const string APPLICATION_EXECUTABLE = "Contents/MacOS/SecureCRT";
        private const string APPLICATION_NAME = "SecureCRT";
        private const string DEFAULT_PATH = "SecureCRT.app";

        public SecureCRTAddOn()
        {
        }

        /// <summary>
        /// Builds the preferences plist path from Environment.UserName under /Users and returns its
        /// session options path entry. The plist is read afresh on each access, with no caching. If
        /// the plist cannot be loaded, the result is an empty string, which GetHostName treats as
        /// no folder.
        /// </summary>
        public static string LocalSessionFolder
        {
            get
            {
                var plistDict = NSDictionary.FromFile("/Users/" + Environment.UserName + "/Library/Preferences/VanDyke/SecureCRT.plist");
                if (plistDict != null)
                {
                    return plistDict.ValueForKey((NSString)@"SessionOptions Path").ToString();
                }
		        return string.Empty;
            }
        }

        public override string AddOnDescription
        {
            get
            {
                return "Session Type";
            }
        }

        public override Guid AddOnID
        {
            get
            {
                return new Guid(ADDON_ID);
            }
        }

        public override SessionAddOnConnectionCategory ConnectionCategory
        {
            get
            {
                return SessionAddOnConnectionCategory.ThirdParty;
            }
        }

        public override Core.Graphics.IImage LargeImage
        {
            get
            {
                return Resources.SecureCRTLarge;
            }
        }

        public override string Name
        {
            get
            {
                return "SecureCRT";
            }
        }

        public override Core.Graphics.IImage SmallImage
        {
            get
            {
                return Resources.SecureCRTSmall;
            }
        }

        public override bool SupportEmbedded
        {
            get
            {
                return true;
            }
        }

        public override bool SupportPreConnect
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A null or empty shared directory falls back to the local session folder. Unlike the
        /// instance overload, a given shared path is used exactly as passed, without variable
        /// expansion.
        /// </summary>
        public static string GetHost(string sharedSessionsDirectory, string sessionName)
        {
            if (string.IsNullOrEmpty(sharedSessionsDirectory))
            {
                return GetHostName(LocalSessionFolder, sessionName);
            }

            return GetHostName(sharedSessionsDirectory, sessionName);
        }

        public override Process ConnectExternal(string parameters)
        {
            string securecrtPath = InstallationPathService.GetFullPathForApplication("SecureCRT");
            // A null, blank or System/Library path is rejected with an error message, and the
            // method returns null instead of a process.
            if (string.IsNullOrEmpty(securecrtPath) || securecrtPath.Trim().Length == 0 || securecrtPath.Contains("System/Library"))
            {
                UIService.ShowErrorMessage(string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, "SecureCRT"), false);
                return null;
            }

            var cliParams = SecureCRTConfiguration.FromXml(parameters);
            var sbParams = new ProcessArgumentBuilder("-e");

            if (cliParams.NewTab)
                sbParams.AddSwitch("--T");

            // Add session
            if (!string.IsNullOrEmpty(cliParams.SharedSessionsDirectory))
            {
                // Exactly one trailing slash is removed before variables are expanded, so
                // "/Shared/Sessions/" is passed as "/Shared/Sessions".
                if (cliParams.SharedSessionsDirectory.EndsWith(@"/"))
                {
                    cliParams.SharedSessionsDirectory = cliParams.SharedSessionsDirectory.Remove(cliParams.SharedSessionsDirectory.Length - 1);
                }
                sbParams.AddSwitchAndValue("--session-path", ProcessArgumentBuilder.QuoteString(VariableService.ExpandVariables(cliParams.SharedSessionsDirectory)));
            }

            // The session name is always added, even when empty, whereas the user and password
            // switches appear only when those values are set.
            sbParams.AddSwitchAndValue("--session-name", ProcessArgumentBuilder.QuoteString(cliParams.SessionName));

            // Add username
            if (!string.IsNullOrEmpty(cliParams.UserName))
                sbParams.AddSwitchAndValue("--user", ProcessArgumentBuilder.QuoteString(cliParams.UserName));

            // Add password
            if (!string.IsNullOrEmpty(cliParams.Password))
                sbParams.AddSwitchAndValue("--pass", ProcessArgumentBuilder.QuoteString(cliParams.Password));

            // The executable is checked only after the arguments are built. Callers must handle a
            // null result from this exit as well as from the earlier one.
            var executablePath = System.IO.Path.Combine(securecrtPath, APPLICATION_EXECUTABLE);
            if (!System.IO.File.Exists(executablePath))
            {
                UIService.ShowWarningMessage(MsgResources.UnableToFindTheExecutable, false);
                return null;
            }

            // OtherParameters is appended after a single space without quoting, so its text
            // reaches the process as raw argument text following the built switches.
            return Process.Start(executablePath, sbParams + " " + cliParams.OtherParameters);
        }


        public override ISessionEditorUserControl CreateEditor()
        {
            throw new PlatformNotSupportedException();
        }

        /// <summary>
        /// Unlike the static overload, variables in the shared directory are expanded before the
        /// session file is searched.
        /// </summary>
        public override string GetHost(string parameters)
        {
            SecureCRTConfiguration configuration = SecureCRTConfiguration.FromXml(parameters);

            if (string.IsNullOrEmpty(configuration.SharedSessionsDirectory))
            {
                return GetHostName(LocalSessionFolder, configuration.SessionName);
            }

            return GetHostName(VariableService.ExpandVariables(configuration.SharedSessionsDirectory), configuration.SessionName);
        }

        /// <summary>
        /// A new array is returned on each call, and it is empty when no process matches the name.
        /// </summary>
        public override Process[] GetOpenedConnections()
        {
            var processes = new List<Process>();

            var appProcesses = Process.GetProcessesByName(APPLICATION_EXECUTABLE);
            if (appProcesses.Length > 0)
            {
                processes.AddRange(appProcesses);
            }

            return processes.ToArray();
        }

        public override string GetPassword(string parameters)
        {
            var conf = SecureCRTConfiguration.FromXml(parameters);

            if (conf == null)
            {
                return string.Empty;
            }

            return conf.Password;
        }

        public override string GetUserName(string parameters)
        {
            var conf = SecureCRTConfiguration.FromXml(parameters);

            if (conf == null)
            {
                return string.Empty;
            }

            return conf.UserName;
        }

        /// <summary>
        /// The returned string is the re-serialized configuration, so callers must store it in
        /// place of the parameters they passed in.
        /// </summary>
        public override string SetPassword(string parameters, string password)
        {
            var conf = SecureCRTConfiguration.FromXml(parameters);
            conf.Password = password;
            return conf.ToXml();
        }

        public override string SetUserName(string parameters, string userName)
        {
            var conf = SecureCRTConfiguration.FromXml(parameters);
            conf.UserName = userName;
            return conf.ToXml();
        }

        /// <summary>
        /// Looks for the file named after the profile, with an .ini extension, in the Sessions
        /// subfolder of the given directory, and returns a value from its first qualifying line. A
        /// missing argument, folder or file, no matching line, an empty value or any exception
        /// during reading all return null. Callers therefore cannot tell a failed lookup from a
        /// session without a hostname.
        /// </summary>
        private static string GetHostName(string profilePath, string profileName)
        {
            try
            {
                if (string.IsNullOrEmpty(profilePath))
                {
                    return null;
                }

                if (string.IsNullOrEmpty(profileName))
                {
                    return null;
                }

                profilePath = System.IO.Path.Combine(profilePath, "Sessions");

                if (!Directory.Exists(profilePath))
                {
                    return null;
                }

                string sessionPath = System.IO.Path.Combine(profilePath, profileName + ".ini");

                if (!File.Exists(sessionPath))
                {
                    return null;
                }

                var lines = File.ReadAllLines(sessionPath);

                foreach (var line in lines)
                {
                    // Both tests upper-case the line, so the key text matches regardless of case.
                    // A line qualifies only when it contains both markers.
                    if (line.ToUpper().Contains("S:\"HOSTNAME\""))
                    {
                        if (line.ToUpper().Contains("D:\"HOSTNAME\""))
                        {
                            // The value is everything after the line's first colon, trimmed; an
                            // empty result counts as no hostname.
                            var value = line.Substring(line.IndexOf(":") + 1).Trim();

                            if (string.IsNullOrEmpty(value))
                            {
                                return null;
                            }

                            return value;
                        }
                    }
                }

                return null;
            }
            catch { return null; }
        }
    }
}
