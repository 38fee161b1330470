using System;
using System.Web;
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using System.Diagnostics;
namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(JumpDesktopConnectionTypeDescriptor), false)]
    public class JumpDesktopConnector : BaseConnector
    {
        public JumpDesktopConnector()
            : base()
        {
        }

        public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
        {
            string jdString = "jump://";

            jdString += JumpDesktopConnectionTypeDescriptor.DefaultIdentifier + "?";

            // The host is URL-encoded, so spaces become + and reserved characters are escaped.
            jdString += string.Format("{0}=", JumpDesktopConnectionTypeDescriptor.IpAddressIdentifier) +
                HttpUtility.UrlEncode(connection.JumpDesktop.Host) + "&";

            // A port of 0 means the port parameter is left out.
            if (connection.JumpDesktop.Port != 0)
            {
                jdString += string.Format("{0}=", JumpDesktopConnectionTypeDescriptor.PortIdentifier) + connection.JumpDesktop.Port + "&";
            }

            if (!string.IsNullOrEmpty(connection.JumpDesktop.Password))
            {
                jdString += string.Format("{0}=", JumpDesktopConnectionTypeDescriptor.PasswordIdentifier) +
                    HttpUtility.UrlEncode(connection.JumpDesktop.Password) + "&";
            }

            // Depth is written as the enum's integer value, not its name.
            jdString += string.Format("{0}=", JumpDesktopConnectionTypeDescriptor.ModeIdentifier) + (int)connection.JumpDesktop.Depth + "&";

            if (connection.JumpDesktop.Protocol == JumpDesktopProtocol.RDP)
            {
                // Concatenating the enum writes its name, for example RDP.
                jdString += string.Format("{0}=", JumpDesktopConnectionTypeDescriptor.ProtocolIdentifier) + JumpDesktopProtocol.RDP + "&";

                if (!string.IsNullOrEmpty(connection.JumpDesktop.Username))
                {
                    jdString += string.Format("{0}=", JumpDesktopConnectionTypeDescriptor.UserNameIdentifier) +
                        HttpUtility.UrlEncode(connection.JumpDesktop.Username) + "&";
                }

                if (!string.IsNullOrEmpty(connection.JumpDesktop.Domain))
                {
                    jdString += string.Format("{0}=", JumpDesktopConnectionTypeDescriptor.DomainNameIdentifier) +
                        HttpUtility.UrlEncode(connection.JumpDesktop.Domain) + "&";
                }

                jdString += string.Format("{0}=", JumpDesktopConnectionTypeDescriptor.WidthIdentifier) + connection.JumpDesktop.Width + "&";
                jdString += string.Format("{0}=", JumpDesktopConnectionTypeDescriptor.HeightIdentifier) + connection.JumpDesktop.Height + "&";

                if (connection.JumpDesktop.Console)
                {
                    // Console is the last possible parameter and adds no trailing &, so TrimEnd
                    // has nothing to remove in that case.
                    jdString += string.Format("{0}=1", JumpDesktopConnectionTypeDescriptor.ConsoleIdentifier);
                }
            }
            else
            {
                jdString += string.Format("{0}=", JumpDesktopConnectionTypeDescriptor.ProtocolIdentifier) + JumpDesktopProtocol.VNC + "&";
            }

            // TrimEnd removes the & left by whichever parameter came last.
            jdString = jdString.TrimEnd('&');

            Process process;
            try
            {
                // Process.Start receives the URI itself rather than an executable path, so the
                // launch depends on how the system opens the jump scheme.
                process = Process.Start(jdString);
            }
            catch (Exception ex)
            {
                // The full exception text is logged at info level before the user sees a message.
                LogManager.LogInfo(ex.ToString());
                UIService.ShowMessageBox(MsgResources.UnableToLaunchJumpDesktop, null, null);

                return null;
            }

            return new ConnectionResult(ConnectionType.JumpDesktop, connection, openConnectionMode, process);
        }
    }
}
