using System;
using System.Diagnostics;
using System.Text;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[ConnectorForConnectionTypeDescriptor(typeof(AppleRemoteDesktopConnectionTypeDescriptor), false)]
	[ConnectorForConnectionTypeDescriptor(typeof(VNCConnectionTypeDescriptor), false)]
    public class VNCConnector : BaseConnector
	{
		public VNCConnector()
		{
		}

		public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
		{
			try
			{
                string user = string.Empty;
                string password = string.Empty;
                if(!string.IsNullOrWhiteSpace(connection.VNC.MsPassword))
                {
                    user = connection.VNC.MsUser;
                    password = connection.VNC.MsPassword;
                }
                else
                {
                    password = connection.VNC.Password;
                }

                var command = new StringBuilder();
                command.Append("vnc://");
                // Each part is encoded with UrlEncode, so reserved characters such as @ and : in a
                // password cannot split the URL; e.g. p@ss becomes p%40ss, and a space becomes +.
                command.Append($"{System.Web.HttpUtility.UrlEncode(user)}:{System.Web.HttpUtility.UrlEncode(password)}@{System.Web.HttpUtility.UrlEncode(connection.VNC.Host)}");
                // The port is added only when positive, e.g. 5901 gives @host:5901; otherwise no
                // port is written.
                if (connection.VNC.Port > 0)
                    command.Append($":{connection.VNC.Port}");
                command.Append(Environment.NewLine);
                Process process = Process.Start(new ProcessStartInfo() {FileName = "open", Arguments = command.ToString(), UseShellExecute = true });
				return new ConnectionResult(ConnectionType.VNC, connection, openConnectionMode, process);
			}
			catch (Exception ex)
			{
				// Every exception lands here, a null connection included; its full text is logged,
				// and the message is shown with Remote Desktop as its argument.
				Kernel.LogService.LogInfo(ex + "");

				Kernel.UIService.ShowErrorMessage(string.Format(MsgResources.UnableToExecuteTheVNCApplicationX, "Remote Desktop"), false);
			}
            return null;
        }
    }
}
