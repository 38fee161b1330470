/*
 * Opens RDP connections by handing a connection file to the external Microsoft Remote Desktop
 * client. Connect checks the client installation and builds the launch arguments, writing a
 * temporary file when the connection names no file of its own. It starts the client through the
 * Mac command and returns a ConnectionResult that wraps the process. When auto-fill is allowed and
 * assistive access is granted, an AppleScript carrying the session label and password runs on a
 * background task against the client.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Client;
using Core.Graphics;
using Daldevel.Utils;
using Foundation;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
	[ConnectorForConnectionTypeDescriptor(typeof(RDPConnectionTypeDescriptor), false)]
	public class RemoteDesktopConnector : BaseConnector
	{
		#region Constructors

		public RemoteDesktopConnector() : base()
		{

		}

		public static void ClearCredentials()
		{
		}



		#endregion

		#region Methods

		/// <summary>
		/// A null connection is ignored. Otherwise the base handling runs first, then the mode
		/// adjusts the connection: admin connect turns Console on, application mode turns it off,
		/// and full screen selects the multi-monitor full-screen size. Other modes change nothing
		/// here.
		/// </summary>
		public override void ApplyOpenConnectionMode(Connection connection, OpenConnectionMode openConnectionMode)
		{
			if (connection == null)
				return;

			base.ApplyOpenConnectionMode(connection, openConnectionMode);

			switch (openConnectionMode)
			{
				case OpenConnectionMode.MRD_OPEN_CONNECT_ADMIN:
					connection.Console = true;
					break;
				case OpenConnectionMode.MRD_OPEN_FULLSCREEN:
					connection.ScreenSize = ScreenSize.fullscreenMultiMonitor;
					break;
				case OpenConnectionMode.MRD_OPEN_APPLICATION:
					connection.Console = false;
					break;
			}
		}

		public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
		{
			// The missing-client notice appears only when configuration fails and the first check
			// file name is set. If no check names are configured, the launch goes ahead.
			if (!InstallationPathManager.EnsureConfigured(ClientInstallationPaths.MSRDP.Name) && ClientInstallationPaths.MSRDP.CheckFileNames != null && ClientInstallationPaths.MSRDP.CheckFileNames[0] != null)
			{
				UserNotificationService.ShowStatusToolTip(MsgResources.UnableToFindMacMicrosoftRemoteDesktopClient, MsgResources.UnableToFindMacMicrosoftRemoteDesktopClient, null);
				return null;
			}

			string fullBundleId;
			string tempFilePath;
			string launchArgs = BuildProcessStartInfo(connection, out fullBundleId, out tempFilePath, openConnectionMode);

			var process = Process.Start(new ProcessStartInfo(ClientConstant.MacCommand, launchArgs)
			{
				UseShellExecute = false,
			});

			// Auto-fill needs the option left enabled, assistive access, and a client name found
			// by BuildProcessStartInfo. The name, the label and the password are escaped before
			// being placed into the script text.
			if (!OptionManager.Options.RDPDisableExternalSessionPasswordAutoFill && ApplicationManager.CheckAssistiveAccessEnabled())
			{
				if (!string.IsNullOrEmpty(fullBundleId))
				{
					var applicationName = Services.Extensions.Escape(FileUtils.GetFileNameWithoutExtension(fullBundleId));
					// The label is the connection name followed by its address in parentheses, as
					// formatted by FormatIPv6.
					var username = Services.Extensions.Escape($"{connection.Name} ({BusinessHelper.FormatIPv6(connection.Url)})");
					var password = Services.Extensions.Escape(connection.HostPassword);

					// Reference to the Microsoft Remote Desktop AppleScript : https://docs.microsoft.com/en-us/previous-versions/remote-desktop-client/remote-desktop-mac/mac-sessions#sessions-apple-script-commands
					var appleScriptFormat = ManifestManager.GetText(TextIDs.RDPAppleScript);

					// The arguments fill placeholders 0 to 4 of the manifest script in order, with
					// the certificate validation option given as lowercase "true" or "false".
					var appleScript = new NSAppleScript(string.Format(appleScriptFormat, new object[] {5, applicationName, username, password, OptionManager.Options.RDPEnableExternalSessionCertificateValidation.ToString().ToLower()}));

					// The script runs on a thread-pool task that Connect does not wait for, so the
					// process result returns while the fill may still be running.
					var task = Task.Run(() => FillPassword(appleScript));
				}
			}

			return new ConnectionResult(ConnectionType.RDP, connection, openConnectionMode, process);
		}

		/// <summary>
		/// Runs the script and shows the message only when AppleScript returns an error dictionary
		/// that contains OSAScriptErrorMessageKey. Errors without that key produce no message.
		/// </summary>
		static void FillPassword(NSAppleScript appleScript)
		{
			var errors = appleScript.ExecuteAndReturnError(out var errorsInfo);

			var check = new NSString("OSAScriptErrorMessageKey");

			if (errorsInfo != null)
			{
				if (errorsInfo.ContainsKey(check))
				{
					var error = errorsInfo.ValueForKey(check).ToString();
					Tools.ShowMessageForInvoke(MsgResources.FailedToAutofillMicrosoftRemoteDesktopExternalSession, error, null);
				}
			}
		}

		/// <summary>
		/// When Data is empty, RDP content is generated from the connection and mode; otherwise the
		/// embedded data is decoded as UTF-8. The content is then written as a Unicode-encoded
		/// temporary file, and the returned value is used as the file path.
		/// </summary>
		internal static String BuildTemporaryFile(Connection connection, String tempFileName, OpenConnectionMode openConnectionMode)
		{
			var rdpContent = string.IsNullOrEmpty(connection.Data) ? ImportExportService.WriteToRDP(connection, openConnectionMode) : Encoding.UTF8.GetString(connection.EmbeddedData);

			return CreateTempConnectionConfigurationFile(rdpContent, tempFileName, @"rdpfile", Encoding.Unicode);
		}

		/// <summary>
		/// Tries each check file name until the workspace resolves one to an application path. That
		/// name is returned in path and the resolved directory prefixes the executable. If none
		/// resolves, path holds the last name tried and the directory part is empty.
		/// </summary>
		private static String BuildProcessStartInfo(Connection connection, out String path, out String tempFile, OpenConnectionMode openConnectionMode)
		{
			string psiArguments;

			if (string.IsNullOrEmpty(connection.RDPFileName))
			{
				psiArguments = BuildTemporaryFile(connection, connection.Name, openConnectionMode);
				tempFile = psiArguments;
			}
			else
			{
				psiArguments = FileUtils.GetFullPath(connection.RDPFileName);
				tempFile = null;
			}

			path = string.Empty;
			var workingDirectory = string.Empty;
			int i = 0;
			while (i < ClientInstallationPaths.MSRDP.CheckFileNames.Length && string.IsNullOrEmpty(workingDirectory))
			{
				path = ClientInstallationPaths.MSRDP.CheckFileNames[i];

				workingDirectory = NSWorkspace.SharedWorkspace.FullPathForApplication(path);
				i++;
			}

			// Both the executable and the connection file are quoted, so each is passed as one
			// argument even when it contains spaces.
			return $"\"{workingDirectory}{RemoteDesktopConnectorConstants.MsRemoteDesktopExecutable}\" \"{psiArguments}\"";
		}

		#endregion
	}
}
