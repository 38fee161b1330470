/*
 * Builds an `osascript` process that runs telnet to the connection's host and starts it. The login
 * is passed with `-l` and the port is added when non-zero. When a login or password is set, the
 * script writes an expect command to `cmdline.txt` in the app bundle's `Contents/MacOS` folder and
 * runs it through a timestamped link. `ShellQuoteForScript` single-quotes the values placed on the
 * telnet command line. `Connect` launches the result, activates the running app and returns a
 * `ConnectionResult`, or logs and shows an error.
 */
using System;
using System.Diagnostics;
using System.Text;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	[ConnectorForConnectionTypeDescriptor(typeof(PuttyConnectionTypeDescriptor), 1/*PuttyConnectionType.Telnet*/, false)]
	public class TelnetConnector : BaseConnector
	{
		public TelnetConnector()
		{
		}

		/// <summary>
		/// Returns null only for a null connection; login and password come straight from the Putty
		/// settings with no credential prompt.
		/// </summary>
		public static ProcessStartInfo PrepareProcessStartInfo(Connection connection)
		{
			if (connection == null)
			{
				return null;
			}

			// Script buildup
			// --------------
			StringBuilder sbScript = new StringBuilder();

			sbScript.Append("set initCmd to \"\"");
			sbScript.Append(Environment.NewLine);
			// For example, login "admin", host "srv" and port 23 give telnet, then -l 'admin',
			// then 'srv' 23, with extra spaces. Port 0 leaves the port out, so telnet picks its
			// default.
			sbScript.AppendFormat("do shell script \"telnet {0} {1} {2} & exit; \"", 
				(!string.IsNullOrWhiteSpace(connection.Putty.LoginName) ? " -l " + ShellQuoteForScript(connection.Putty.LoginName) + " " : string.Empty),
				ShellQuoteForScript(connection.Putty.Host),
				(connection.Putty.Port == 0) ? string.Empty : connection.Putty.Port.ToString());

			// Either a login or a password alone turns on the expect steps below.
			if (!string.IsNullOrWhiteSpace(connection.Putty.LoginName) || !string.IsNullOrWhiteSpace(connection.Putty.Password))
			{
				sbScript.Append(" &\\\" >> cmdline.txt;");
				sbScript.Append(Environment.NewLine);

				sbScript.Append("do shell script \"date > ./ts.txt\"" + Environment.NewLine +
					"set f to \"ts.txt\"" + Environment.NewLine +
					"set orgPath to POSIX path of (target application file as alias)" + Environment.NewLine);
				sbScript.Append("set setTime to do shell script \"cd \" & quoted form of (orgPath & \"/Contents/MacOS\") & \" && LC_ALL=C stat -f%Sc ts.txt && cat cmdline.txt\"" + Environment.NewLine);

				if (!string.IsNullOrWhiteSpace(connection.Putty.Password))
				{
					// This expect command is built with `PasswordIdString` in its send text.
					sbScript.AppendFormat("set initCmd to \"expect " + @"\" + "\"" + "send \\\"{0}\\r\\\" ; interact " + @"\" + "\" >> cmdline.txt;\"",
						connection.Putty.PasswordIdString);
					sbScript.Append(Environment.NewLine);
					sbScript.AppendFormat("set pwd to \"{0}\" & linefeed", Business.Connectors.Services.Extensions.Escape(connection.Putty.Password));
					sbScript.Append(Environment.NewLine);
				}

				// When both are set, this assignment replaces the password's `initCmd`. The login
				// command, prefixed with a 10-second timeout, is the one written to `cmdline.txt`.
				if (!string.IsNullOrWhiteSpace(connection.Putty.LoginName))
				{
					sbScript.AppendFormat("set initCmd to \"expect " + @"\" + "\"" + "{0}\\slogin\\:\\r\\\" {1} ; interact " + @"\" + "\" >> cmdline.txt;\"",
						(!string.IsNullOrWhiteSpace(connection.Putty.Password) ? @"set\ timeout\ 10\;\ " : string.Empty),
						connection.Putty.LoginIdString);
					sbScript.Append(Environment.NewLine);
					sbScript.AppendFormat("set login to \"{0}\" & linefeed", Business.Connectors.Services.Extensions.Escape(connection.Putty.LoginName));
					sbScript.Append(Environment.NewLine);
				}

				sbScript.Append("write initCmd to file \"cmdline.txt\"" + Environment.NewLine);
				sbScript.Append("tell me to activate" + Environment.NewLine);

				sbScript.Append("do shell script \"cd \" & quoted form of (orgPath & \"/Contents/MacOS\") & \" && ln -s cmdline.txt ts.txt_\" & setTime & \" && sort ts.txt* | tail -1 | xargs cat | sh\"");
				sbScript.Append(Environment.NewLine);

				sbScript.Append("do shell script \"cd \" & quoted form of (orgPath & \"/Contents/MacOS\") & \" && rm ts.txt*\"");
			}

			sbScript.Append(Environment.NewLine);

			return new ProcessStartInfo("osascript", "-e " + BusinessHelper.QuoteForShell(sbScript.ToString()));
		}

		/// <summary>
		/// Wraps the value in single quotes and turns each embedded ' into '\'' to close, escape
		/// and reopen; for example, o'k becomes 'o'\''k'. A null or empty value yields an empty
		/// string, so a blank host adds nothing.
		/// </summary>
		private static string ShellQuoteForScript(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			return Business.Connectors.Services.Extensions.Escape("'" + value.Replace("'", "'\\''") + "'");
		}

		public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
		{
			ProcessStartInfo processStartInfo = PrepareProcessStartInfo(connection);
			if (processStartInfo == null)
			{
				return null;
			}

			try
			{
				Process process = Process.Start(processStartInfo);
				// Activates the first running instance with this identifier, if one is found.
				NSRunningApplication[] appArray = NSRunningApplication.GetRunningApplications("org.daldevel.remotedesktopmanager");

				if (!ArrayUtils.IsNullOrEmpty(appArray))
				{
					bool result = appArray[0].Activate(NSApplicationActivationOptions.ActivateAllWindows);
				}

				return new ConnectionResult(ConnectionType.Command, connection, openConnectionMode, process);
			}
			catch (System.ComponentModel.Win32Exception ex)
			{
				string msg = string.Format(MsgResources.UnableToExecuteTheCommandLineXCrLfCrLfY, connection.CommandLine, ex.Message);

				LogService.LogInfo(msg);

				bool msgOk = UIService.ShowErrorMessage(msg, false);
			}

			return null;
		}
	}
}
