/*
 * Launches an external FTP client by building a URL from the connection's credentials, host and
 * directory. That URL becomes the command line of the client's executable inside its application
 * bundle. _ftpConnect resolves the client from the connection, then from the application option,
 * then None, and only FileZilla leads to a launch; every other choice returns null. DoConnect
 * locates the bundle and builds either a session-name URL or a full URL through BuildUrl and
 * BuildProtocol. It then appends any extra parameters and starts the process.
 */
using System;
using System.Diagnostics;
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Process = System.Diagnostics.Process;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(FtpConnectionTypeDescriptor), false)]
    public class FtpConnector : BaseConnector
    {
        public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
        {
            return _ftpConnect(connection, openConnectionMode);
        }

        protected static string BuildProtocol(FtpProtocol protocol, FtpApplication application)
        {
            if (application == FtpApplication.None || (application == FtpApplication.Default && OptionManager.Options.DefaultFtpApplication == FtpApplication.None))
            {
                return "ftp://";
            }

            switch (protocol)
            {
                case FtpProtocol.ftp:
                    return "ftp://";
                case FtpProtocol.ftps:
                    return "ftps://";
                case FtpProtocol.sftp:
                    return "sftp://";
                case FtpProtocol.sshMfc:
                    return "ssh2://";
                case FtpProtocol.SessionName:
                    return "ftp://";
                default:
                    return "ftp://";
            }
        }

        protected static string BuildUrl(Connection connection, bool escapeDataString, FtpApplication application)
        {
            string url = string.Format("{0}", BuildProtocol(connection.Ftp.Protocol, application));
            // Anonymous connections skip credentials entirely. Otherwise the user name and the '@'
            // are always added, even when the name is empty, and the password part only when a
            // password is set.
            if (!connection.Ftp.Anonymous)
            {
                if (escapeDataString)
                {
                    url += Uri.EscapeDataString(StringUtils.NullToEmpty(connection.Ftp.UserName));
                }
                else
                {
                    url += connection.Ftp.UserName;
                }

                if (!string.IsNullOrEmpty(connection.Ftp.Password))
                {
                    if (escapeDataString)
                    {
                        url += ":" + Uri.EscapeDataString(StringUtils.NullToEmpty(connection.Ftp.Password));
                    }
                    else
                    {
                        url += ":" + connection.Ftp.Password;
                    }
                }

                url += "@";
            }

            string host = connection.Ftp.Host;
            if (host.ToUpper().StartsWith("FTP://"))
            {
                host = host.Substring(6);
            }
            url += host;


            if (!string.IsNullOrEmpty(connection.Ftp.Directory))
            {
                // A slash is added only when the directory lacks a leading one. So 'pub' and
                // '/pub' both become '/pub' after the host.
                if (!connection.Ftp.Directory.StartsWith("/"))
                {
                    url += "/";
                }

                url += connection.Ftp.Directory;
            }
            return url;
        }


        /// <summary>
        /// applicationName is resolved to an installed bundle path, and processApplicationName is
        /// the executable inside its Contents/MacOS folder. An empty applicationName skips the
        /// lookup and leaves applicationPath empty.
        /// </summary>
        protected static ConnectionResult DoConnect(Connection connection, string applicationName, string processApplicationName, FtpApplication ftpApplication, OpenConnectionMode openConnectionMode)
        {


            string applicationPath = string.Empty;

            if (!string.IsNullOrEmpty(applicationName))
            {
                applicationPath = InstallationPathService.GetFullPathForApplication(applicationName);

                // An empty or whitespace-only path, or one containing this literal, counts as not
                // installed. An error naming the application is shown and null is returned.
                if (string.IsNullOrEmpty(applicationPath) || applicationPath.Trim().Length == 0 || applicationPath.Contains("xxxxxxxxxxxx"))
                {
                    bool ignore = UIService.ShowErrorMessage(string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, applicationName));
                    return null;
                }

                applicationPath = applicationPath + "/Contents/MacOS/" + processApplicationName;
            }


            string url = null;

            if (connection.Ftp.Protocol == FtpProtocol.SessionName)
            {
                string sessionName = connection.Ftp.SessionName;

                if (!string.IsNullOrEmpty(sessionName))
                {
                    if (!char.IsNumber(sessionName[0]))
                    {
                        sessionName = "name" + sessionName;
                    }

                    url = string.Format("ftp://{0}@", sessionName);
                }
            }
            else
            {
                // For FileZilla, escaping is turned off, so credentials go into the URL unescaped.
                // The built URL is then trimmed.
                url = BuildUrl(connection, !(ftpApplication == FtpApplication.Filezilla), ftpApplication).Trim();
            }

            try
            {
                // Extra parameters follow the URL after a space in the same argument string, so
                // the client receives them as further command-line arguments.
                if (!string.IsNullOrEmpty(connection.Ftp.OtherParams))
                {
                    url = url + " " + connection.Ftp.OtherParams;
                }

                ProcessStartInfo info = new ProcessStartInfo(applicationPath, url);
                if (applicationPath == null)
                {
                    return null;
                }

                // The client starts with its own executable folder as the working directory.
                string applicationDirectory = System.IO.Path.GetDirectoryName(applicationPath);
                if (applicationDirectory != null)
                {
                    info.WorkingDirectory = applicationDirectory;
                }

                Process process = Process.Start(info);
                return new ConnectionResult(ConnectionType.FTP, connection, openConnectionMode, process);
            }
            catch (Exception e)
            {
                LogService.LogInfo(e.ToString());
                return null;
            }
        }

        private static ConnectionResult _ftpConnect(Connection connection, OpenConnectionMode openConnectionMode)
        {
            // Example: a connection set to Default with the option set to Filezilla launches
            // FileZilla. Default with the option also set to Default becomes None and returns
            // null.
            FtpApplication application = connection.Ftp.Application;
            if (application == FtpApplication.Default)
            {
                application = OptionManager.Options.DefaultFtpApplication;
                if (application == FtpApplication.Default)
                {
                    application = FtpApplication.None;
                }
            }

            if (application == FtpApplication.Filezilla)
            {
                return DoConnect(connection, "FileZilla", "filezilla", application, openConnectionMode);
            }


            return null;
        }
    }
}
