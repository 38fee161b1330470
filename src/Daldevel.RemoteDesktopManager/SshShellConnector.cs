/*
 * Builds an `osascript` process that opens an ssh session to the host in a connection's Putty
 * settings, then starts it. `PrepareProcessStartInfo` gets the login and password through
 * `RebexHelper` and resolves a private key. For key data it writes a temporary key file readable
 * only by its owner. It then builds the ssh options and wraps the ssh command in an AppleScript.
 * When a password is present, the script also writes an expect command to `cmdline.txt` in the app
 * bundle's `Contents/MacOS` folder and runs it through a timestamped link. `Connect` starts the
 * process, brings the running app forward and returns a `ConnectionResult`; a failed start is
 * logged and shown as an error.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	[ConnectorForConnectionTypeDescriptor(typeof(PuttyConnectionTypeDescriptor), 2/*PuttyConnectionType.SshShell*/, false)]
	public class SshShellConnector : BaseConnector
	{
		public SshShellConnector()
		{
		}

		/// <summary>
		/// Returns null for a null connection or when no credential comes back. When a key
		/// resolves, it writes the key file name back into `connection.Putty`, so that change stays
		/// on the connection after the call.
		/// </summary>
		public static ProcessStartInfo PrepareProcessStartInfo(Connection connection)
		{
			if (connection == null)
			{
				return null;
			}

			// Get username password using Rebex
			// ---------------------------------
			RebexHelper.SSHCredential credentialSsh = RebexHelper.GetCredential(connection.Putty.LoginName,
				connection.Putty.Password,
				connection.Putty.AlwaysAskForPassword);
			if (credentialSsh == null)
			{
				return null;
			}

			int port = connection.Putty.Port;
			// A zero or negative port falls back to 22, so Port 0 produces "-p 22" in the script.
			if (port < 1)
			{
				port = 22;
			}

			DataPrivateKey privateKey = PrivateKeyManager.ResolvePrivateKey(connection);
			if (privateKey != null)
			{
				// The key file name is stored on the connection so the `-i` step below reads it
				// from one place.
				connection.Putty.PrivateKeyFileName = privateKey.PrivateKeyFileName;
				if (!string.IsNullOrEmpty(privateKey.PrivateKeyOverrideUsername))
				{
					credentialSsh.LoginName = privateKey.PrivateKeyOverrideUsername;
				}

				if (privateKey.PrivateKeyType == PrivateKeyType.MicrosoftFormat)
				{
					if (!string.IsNullOrEmpty(privateKey.PrivateKeyData))
					{
						// ssh `-i` needs a path, so key text of this type goes to a new temp name
						// with ".ssh" appended, and that path replaces the key file name.
						string privKeyFileName = Path.GetTempFileName() + ".ssh";
						using (StreamWriter writer = new StreamWriter(privKeyFileName))
						{
							writer.Write(privateKey.PrivateKeyData);
							writer.Close();
						}

						// Permissions are only narrowed when the file exists; OpenSSH rejects
						// private keys that other users can read.
						if (File.Exists(privKeyFileName))
						{
							NSFileAttributes attr = NSFileManager.DefaultManager.GetAttributes(privKeyFileName);
							attr.PosixPermissions = 384; // octal 600
							bool result = NSFileManager.DefaultManager.SetAttributes(attr, privKeyFileName);
							connection.Putty.PrivateKeyFileName = privKeyFileName;
						}
					}
				}
			}

			// ssh params Buildup
			// ------------------
			StringBuilder sshArguments = new StringBuilder();
			if (!string.IsNullOrWhiteSpace(connection.Putty.PrivateKeyFileName))
			{
				// Variables in the path are expanded before the path is escaped for a
				// double-quoted shell word.
				string keyPath = VariableService.ExpandVariables(connection.Putty.PrivateKeyFileName);
				sshArguments.Append(" -i \"" + EscapeShellDoubleQuoted(keyPath) + "\" ");
			}

			if (connection.Putty.SshAgentForwardingMac)
			{
				sshArguments.Append(" -A ");
			}

			// The user's extra arguments are appended as given, after `-i` and `-A`.
			if (!string.IsNullOrWhiteSpace(connection.Putty.SshArgumentsMac))
			{
				sshArguments.Append(connection.Putty.SshArgumentsMac);
			}

			// Script buildup
			// --------------
			StringBuilder sbScript = new StringBuilder();
			sbScript.Append("set initCmd to \"\"");
			sbScript.Append(Environment.NewLine);

			// The target is "login@host", or just the host when the login is blank. It is escaped
			// for double quotes and then passed through `Escape`; for example, login "admin", host
			// "srv" and port 0 give ssh \"admin@srv\" -p 22.
			sbScript.AppendFormat("do shell script \"ssh " + @"\" + "\"" + @"{0}" + @"\" + "\"" + " -p {1} {2}; exit; " + "\"",
				Business.Connectors.Services.Extensions.Escape(EscapeShellDoubleQuoted(((string.IsNullOrWhiteSpace(credentialSsh.LoginName)) ? string.Empty : credentialSsh.LoginName + "@") + connection.Putty.Host)),
				port,
				Business.Connectors.Services.Extensions.Escape(sshArguments.ToString()));

			// Only a non-blank password adds the expect and timestamp steps; otherwise the script
			// just runs ssh.
			if (!string.IsNullOrWhiteSpace(credentialSsh.Password))
			{
				// This text lands on the end of the ssh line, before its newline, so the password
				// branch changes that line too.
				sbScript.Append(" &\\\" >> cmdline.txt;");
				sbScript.Append(Environment.NewLine);

				sbScript.Append("do shell script \"date > ./ts.txt\"" + Environment.NewLine +
					"set f to \"ts.txt\"" + Environment.NewLine +
					"set orgPath to POSIX path of (target application file as alias)" + Environment.NewLine);
				// `setTime` takes the creation time of ts.txt, formatted in the C locale, and is
				// used below to name the link.
				sbScript.Append("set setTime to do shell script \"cd \" & quoted form of (orgPath & \"/Contents/MacOS\") & \" && LC_ALL=C stat -f%Sc ts.txt && cat cmdline.txt\"" + Environment.NewLine);

				sbScript.Append("set initCmd to \"expect " + @"\" + "\"" + "send \\\"\\r\\\" ; interact " + @"\" + "\" >> cmdline.txt;\"" + Environment.NewLine);
				sbScript.AppendFormat("set pwd to \"{0}\" & linefeed", Business.Connectors.Services.Extensions.Escape(credentialSsh.Password));
				sbScript.Append(Environment.NewLine);

				sbScript.Append("write initCmd to file \"cmdline.txt\"" + Environment.NewLine);
				sbScript.Append("tell me to activate" + Environment.NewLine);

				// Links `cmdline.txt` as ts.txt_ plus `setTime`, sorts the ts.txt* names, takes
				// the last one and pipes that file's contents to sh. The next step removes every
				// ts.txt* entry.
				sbScript.Append("do shell script \"cd \" & quoted form of (orgPath & \"/Contents/MacOS\") & \" && ln -s cmdline.txt ts.txt_\" & setTime & \" && sort ts.txt* | tail -1 | xargs cat | sh\"");
				sbScript.Append(Environment.NewLine);

				sbScript.Append("do shell script \"cd \" & quoted form of (orgPath & \"/Contents/MacOS\") & \" && rm ts.txt*\"");
			}

			sbScript.Append(Environment.NewLine);

			// The whole script goes to `osascript` as one `-e` argument quoted by `QuoteForShell`.
			return new ProcessStartInfo("osascript", "-e " + BusinessHelper.QuoteForShell(sbScript.ToString()));
		}

		/// <summary>The value inside a double-quoted shell word: no expansion, no closing quote.</summary>
		private static string EscapeShellDoubleQuoted(string value)
		{
			// Backslashes are doubled first; doing it later would double the backslashes added for
			// ", $ and `. For example, a"b becomes a\"b.
			return value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("$", "\\$").Replace("`", "\\`");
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
				// After the start, the first running instance with this identifier is activated
				// with all its windows; an empty or null array skips this.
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
