#if MACOS

using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Diagnostics;

using AppKit;
using Foundation;

using Core.Graphics;
using Daldevel.RemoteDesktopManager;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace RemoteDesktopManager.AddOn
{
    public class CiscoAnyConnectVPNAddOn : BaseVPNAddOn3
    {
        public const string ADDON_ID = "{3EA99C7C-6EFF-4e23-AE3A-71B46B838CEC}";
        private const string DEFAULT_PATH = "Cisco AnyConnect Secure Mobility Client.app";
        private const string APPLICATION_NAME = "Cisco AnyConnect Secure Mobility Client";
        private const string APPLICATION_EXECUTABLE = "Contents/MacOS/Cisco AnyConnect Secure Mobility Client"; // relative

        public CiscoAnyConnectVPNAddOn()
            : base()
        {
        }

        public override string AddOnDescription
        {
            get { return "Cisco AnyConnect VPN client."; }
        }

        public override Guid AddOnID
        {
            get { return new Guid(ADDON_ID); }
        }

        public override string AddOnVersion
        {
            get { return this.GetType().Assembly.GetName().Version.ToString(); }
        }

        public override IImage LargeImage
        {
            get { return Daldevel.RemoteDesktopManager.Properties.Resources.CiscoAnyConnectVPNLarge; }
        }

        public override string Name
        {
            get { return APPLICATION_NAME; }
        }

        public override IImage SmallImage
        {
            get { return Daldevel.RemoteDesktopManager.Properties.Resources.CiscoAnyConnectVPNSmall; }
        }

        public override bool SupportCredentials
        {
            get { return true; }
        }

        public static bool HasExited(Process process)
        {
            if (process == null)
            {
                return true;
            }

            try
            {
                process.Refresh();
                return process.HasExited;
            }
            catch (Exception ex)
            {
                LogService.LogSilentError(ex);
                return true;
            }
        }

        private static string EscapeAppleScriptString(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        public override bool Close(string vpnName, string parameters)
        {
            string fullPath = InstallationPathService.GetFullPathForApplication(APPLICATION_NAME);

            if (string.IsNullOrEmpty(fullPath) || fullPath.Trim().Length == 0 || !fullPath.Contains(DEFAULT_PATH))
            {
                UIService.ShowErrorMessage(string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, APPLICATION_NAME));
                return false;
            }

            bool assistiveAccess = ApplicationManager.CheckAssistiveAccessEnabled();

            if (!assistiveAccess)
            {
                return false;
            }

            StringBuilder script = new StringBuilder();

            script.AppendLine(@"tell application """ + Name + @""" to quit");

            script.AppendLine(@"tell application ""System Events"" to tell process """ + Name + @"""");
            script.AppendLine(@"    tell window 1");
            script.AppendLine();
            script.AppendLine(@"        perform action ""AXRaise""");
            script.AppendLine(@"    end tell");

            script.AppendLine(@"end tell");

            NSDictionary error;

            NSAppleScript appleScript = new NSAppleScript(script.ToString());
            NSAppleEventDescriptor desc = appleScript.ExecuteAndReturnError(out error);

            if (error != null)
            {
                string errorMessage = error.ValueForKey(global::Client.FoundationConstants.NSAppleScriptErrorBriefMessage).ToString();
                UIService.ShowErrorMessage(errorMessage);
            }

            return true;
        }

        public override string GetDomain(string parameters)
        {
            CiscoAnyConnectVPNConfiguration config = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
            return config.Domain;
        }

        public override string GetHost(string parameters)
        {
            CiscoAnyConnectVPNConfiguration config = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
            return config.Host;
        }

        public override string GetPassword(string parameters)
        {
            CiscoAnyConnectVPNConfiguration config = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
            return config.Password;
        }

        public override string GetUserName(string parameters)
        {
            CiscoAnyConnectVPNConfiguration config = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
            return config.UserName;
        }

        public override VPNOpenResult Open(string parameters)
        {
            string fullPath = InstallationPathService.GetFullPathForApplication(APPLICATION_NAME);

            if (string.IsNullOrEmpty(fullPath) || fullPath.Trim().Length == 0 || !fullPath.Contains(DEFAULT_PATH))
            {
                UIService.ShowErrorMessage(string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, APPLICATION_NAME));
                return null;
            }

            var assistiveAccess = ApplicationManager.CheckAssistiveAccessEnabled();

            if (!assistiveAccess)
            {
                return null;
            }

            CiscoAnyConnectVPNConfiguration config = CiscoAnyConnectVPNConfiguration.FromXml(parameters);

            if (config == null)
            {
                return null;
            }

            StringBuilder script = new StringBuilder();

            // kill all instances ? may close already established connections.
            script.AppendLine(@"try");
            script.AppendLine(@"   quit application """ + Name + @"""");
            script.AppendLine(@"end try");
            script.AppendLine();

            script.AppendLine(@"tell application """ + Name + @""" to activate");
            script.AppendLine();

            script.AppendLine(@"tell application ""System Events"" to tell process """ + Name + @"""");

            // initial connection dialog
            script.AppendLine(@"    tell window """ + config.HostWindowIndex + @"""");
            script.AppendLine(@"        set value of text field 1 to """ + EscapeAppleScriptString(config.Host) + @"""");
            script.AppendLine(@"        click button 1");

            script.AppendLine();
            script.AppendLine(@"        tell group 1");
            script.AppendLine(@"            tell static text 2");
            script.AppendLine(@"                set timeOutResult to exists");
            script.AppendLine(@"            end tell");
            script.AppendLine(@"        end tell");
            script.AppendLine(@"    end tell");
            script.AppendLine();

            script.AppendLine(@"    set startTime to time of (current date)");
            script.AppendLine(@"    set connectionTimeout to " + config.ConnectionTimeout.ToString());

            if (config.ConnectAnywayConfirmation)
            {
                script.AppendLine(@"    if not timeOutResult then");
                script.AppendLine(@"        ");

                script.AppendLine(@"        tell window """ + config.ConnectAnywayWindowIndex + @"""");
                script.AppendLine(@"            click button 1");
                script.AppendLine(@"        end tell");
                script.AppendLine(@"    end if");
                script.AppendLine();
            }

            // Connection with credentials
            script.AppendLine();
            script.AppendLine(@"    tell window """ + config.CredentialsWindowIndex + @"""");
            script.AppendLine();
            script.AppendLine(@"        tell group 1");
            script.AppendLine(@"            tell static text 3");
            script.AppendLine(@"                set timeOutResult to exists");
            script.AppendLine(@"            end tell");
            script.AppendLine(@"        end tell"); // group 1

            // connection with credentials
            script.AppendLine();
            script.AppendLine(@"        if timeOutResult then");

            if (!String.IsNullOrEmpty(config.Group))
            {
                script.AppendLine();
                script.AppendLine(@"                select popup button 1 of group 1 of group 1 of group 1");
                script.AppendLine(@"                click menu item """ + EscapeAppleScriptString(config.Group) + @""" of menu 1 of popup button 1 of group 1 of group 1 of group 1");
            }
            script.AppendLine(@"        end if");

            script.AppendLine();
            script.AppendLine(@"        if timeOutResult then");
            // username
            if (!String.IsNullOrEmpty(config.UserName))
            {
                script.AppendLine();
                script.AppendLine(@"            set value of text field 1 of window """ + config.CredentialsWindowIndex + @""" to """ + EscapeAppleScriptString(config.UserName) + @"""");
            }
            // password
            if (!String.IsNullOrEmpty(config.Password))
            {
                script.AppendLine();
                script.AppendLine(@"            set value of text field 2 of window """ + config.CredentialsWindowIndex + @""" to """ + EscapeAppleScriptString(config.Password) + @"""");
            }

            script.AppendLine();
            script.AppendLine(@"            click button 1 of window """ + config.CredentialsWindowIndex + @"""");
            script.AppendLine(@"        end if");

            script.AppendLine(@"    end tell");
            script.AppendLine(@"end tell");

            NSDictionary error;

            NSAppleScript appleScript = new NSAppleScript(script.ToString());
            NSAppleEventDescriptor desc = appleScript.ExecuteAndReturnError(out error);

            if (error != null)
            {
                string errorMessage = error.ValueForKey(global::Client.FoundationConstants.NSAppleScriptErrorBriefMessage).ToString();
                UIService.ShowErrorMessage(errorMessage);
            }
            return null;
        }

        public override string SetDomain(string parameters, string domain)
        {
            CiscoAnyConnectVPNConfiguration config = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
            config.Domain = domain;
            return config.ToXml();
        }

        public override string SetHost(string parameters, string host)
        {
            CiscoAnyConnectVPNConfiguration config = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
            config.Host = host;
            return config.ToXml();
        }

        public override string SetPassword(string parameters, string password)
        {
            CiscoAnyConnectVPNConfiguration config = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
            config.Password = password;
            return config.ToXml();
        }

        public override string SetUserName(string parameters, string userName)
        {
            CiscoAnyConnectVPNConfiguration config = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
            config.UserName = userName;
            return config.ToXml();
        }
    }
}
#endif
