/*
 * Launches a ScreenConnect client, after optional steps that prompt for credentials and pick a
 * session, and tries to find the client's process. Each cancellation returns a ConnectionResult
 * without a process, while an exception returns null. The selected session replaces
 * connection.ScreenConnect before StartClient runs. Guest connections then poll running processes
 * for the client window.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(ScreenConnectConnectionTypeDescriptor), false)]
    public class ScreenConnectConnector : BaseConnector
	{
		#region Constructors

		public ScreenConnectConnector()
		{
		
		}

		#endregion


        #region Connectors Method

        public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
		{
			try
			{
			    // Credentials typed into the dialog are written back to the connection before the
			    // client is started.
			    if (connection.ScreenConnect.AlwaysAskForPassword)
			    {
			        var login = new ScreenConnectLoginViewController(false);
			        login.LoginName = connection.ScreenConnect.UserName;
				    var result = RemoteDesktopManager.DialogHelper.RunSheetForController(login);
				    // Any result other than OK counts as a cancel and returns a ConnectionResult
				    // that carries no process.
				    if (result != System.Windows.Forms.DialogResult.OK)
					    return new ConnectionResult(ConnectionType.ScreenConnect, connection, openConnectionMode);

			        connection.ScreenConnect.UserName = login.LoginName;
			        connection.ScreenConnect.Password = login.Password;
			    }

			    // A session is chosen when asking is forced or when the session name is used as a
			    // filter.
			    if (connection.ScreenConnect.AlwaysAskForSession || connection.ScreenConnect.SessionNameAsFilter)
			    {
				    var screenConnectConnection = ScreenConnectHelper.SelectExistingSession(connection.ScreenConnect,
					    connection.ScreenConnect.Version);

				    //User cancelled
				    if (screenConnectConnection == null)
					    return new ConnectionResult(ConnectionType.ScreenConnect, connection, openConnectionMode);
				
				    // The whole ScreenConnect settings object is replaced by the chosen session,
				    // so later reads use it.
				    connection.ScreenConnect = screenConnectConnection;
				    
			    }

				// launch client
				var proc = ScreenConnectHelper.StartClient(connection.ScreenConnect, connection.ScreenConnect.Version);
			    // If the launch returns no process, a ConnectionResult is returned without one.
			    if (proc == null)
				    return new ConnectionResult(ConnectionType.ScreenConnect, connection, openConnectionMode);
			

				// Attach to client
				proc = GetEmbeddedProcess(connection.ScreenConnect.ConnectionType, connection.ScreenConnect.SessionMachineName);

				// For non-guest types the process here is null.
				return new ConnectionResult(ConnectionType.ScreenConnect, connection, openConnectionMode, proc);					

			}
			catch (Exception e)
			{
				// Exceptions are only logged at info level, and the caller receives null.
				LogService.LogInfo(e.ToString());
			}

			return null;
		}

		/// <summary>
		/// Only Guest connections are searched, and every other type returns null at once.
		/// </summary>
		private Process GetEmbeddedProcess(ScreenConnectConnectionType type, string sessionName)
		{
		    if (type == ScreenConnectConnectionType.Guest)
		    {
                Process proc = null;
                // This runs up to 301 checks with a 100 ms sleep after each one, found or not, so
                // it takes at least 100 ms and roughly 30 seconds when nothing matches.
                for (int i = 0; proc == null && i <= 300; i++)
                {
                    var proccesses = Process.GetProcesses();
                    
                    // A match needs the process name to contain ScreenConnect.WindowsClient and
                    // the main window title to contain the session name, and the first such
                    // process is taken.
                    proc = proccesses.Where(x => x.ProcessName.Contains("ScreenConnect.WindowsClient")
                    && x.MainWindowTitle.Contains(sessionName)).FirstOrDefault();

                    Thread.Sleep(100);

                }

                // This is null if nothing matched within the polling window.
                return proc;
            }		    
            return null;
		}

		#endregion
	}
}
