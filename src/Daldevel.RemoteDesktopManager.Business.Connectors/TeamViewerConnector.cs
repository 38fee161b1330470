/*
 * Launches the TeamViewer application with the connection's ID and password as command-line
 * arguments. Connect checks that the workspace can locate TeamViewer.app, then assembles the
 * arguments and starts the process through the Mac command. It waits the connection's configured
 * time and returns a TeamViewerConnectionResult holding the process. A launch exception is logged
 * and shown to the user, and Connect returns null.
 */
using System;
using System.Diagnostics;
using System.IO;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Client;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
	[ConnectorForConnectionTypeDescriptor(typeof(TeamViewerConnectionTypeDescriptor), false)]
	public class TeamViewerConnector : BaseConnector
	{
		public TeamViewerConnector() : base() { }

		public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
		{
			var path = NSWorkspace.SharedWorkspace.FullPathForApplication("TeamViewer.app");
			// An empty path, or one containing "N/A", counts as not installed.
			if (string.IsNullOrWhiteSpace(path) || path.Contains("N/A"))
			{
				var result = Tools.ShowMessageForInvoke(MsgResources.UnableToFindTheTeamViewerApplicationMakeSureItSInstalledAndCheckTheConfiguredPathInTheRemoteDesktopManagerOptions, null, null);
				return null;
			}

			var psiArguments = "";
			// The ID argument is added only for a non-empty ID whose type is not ConnectionForVPN.
			// The password is appended independently, so it can be passed without an ID.
			if (!string.IsNullOrEmpty(connection.TeamViewer.ID))
			{
				if (connection.TeamViewer.ConnectionType != TeamViewerConnectionType.ConnectionForVPN)
				{
					var id = connection.TeamViewer.ID;
					if (OptionManager.Options.TeamViewerIsIDAutoFormated) id = TeamViewerIDAutoFormated(id);
					psiArguments = "-i " + StringUtils.QuoteString(id);
				}
			}

			if (!string.IsNullOrEmpty(connection.TeamViewer.Password))
			{
				psiArguments += " --Password " + StringUtils.QuoteString(connection.TeamViewer.Password);
			}

			try
			{
				// Trimming removes the leading space left when only a password was added. The
				// executable path is fixed, while the working directory comes from the located
				// application path.
				var startInfo = new ProcessStartInfo(ClientConstant.MacCommand, "/Applications/TeamViewer.app/Contents/MacOS/TeamViewer " + psiArguments.Trim());
				var workingDir = Path.GetDirectoryName(Path.GetFullPath(path));
				if (!string.IsNullOrEmpty(workingDir))
				{
					startInfo.WorkingDirectory = workingDir;
				}

				var teamviewerProc = Process.Start(startInfo);
				
				// The wait runs before the result is built, so the caller receives the result only
				// afterwards.
				Tools.WaitTime(connection.TeamViewer.WaitTime);

				return new TeamViewerConnectionResult(ConnectionType.TeamViewer, connection, openConnectionMode, teamviewerProc);
			}
			catch (Exception ex)
			{
				LogService.LogInfo(ex.ToString());
				Tools.ShowMessageForInvoke(string.Format(MsgResources.UnableToExecuteTeamViewerX, path + " " + psiArguments), null, null);
				return null;
			}
		}

		/// <summary>
		/// Chooses a mode flag from the connection type, deferring to the VPN configuration when
		/// there is no ID or the type is ConnectionForVPN.
		/// </summary>
		private static String GetTeamViewerServices(TeamViewerConnection connection)
		{
			if (string.IsNullOrEmpty(connection.ID) || connection.ConnectionType == TeamViewerConnectionType.ConnectionForVPN)
				return GetConnectionVPNConfiguration(connection);

			return GetTeamViewerType(connection.ConnectionType);
		}

		/// <summary>
		/// After trimming, a nine-character ID is split into three blocks, so 123456789 becomes
		/// "123 456 789". Any other length is returned trimmed but otherwise unchanged.
		/// </summary>
		private static String TeamViewerIDAutoFormated(String id)
		{
			id = StringUtils.NullToEmpty(id).Trim();

			if (!string.IsNullOrEmpty(id) && id.Length == 9)
			{
				return id.Substring(0, 3) + " " + id.Substring(3, 3) + " " + id.Substring(6, 3);
			}

			return id;
		}

		/// <summary>
		/// Returns null for every connection.
		/// </summary>
		private static String GetConnectionVPNConfiguration(TeamViewerConnection connection)
		{
			return null;
		}

		/// <summary>
		/// Maps the three listed connection types to their command-line flags; any other type gives
		/// an empty string.
		/// </summary>
		private static String GetTeamViewerType(TeamViewerConnectionType connectionType)
		{
			switch (connectionType)
			{
				case TeamViewerConnectionType.RCRemoteControl:
					return "--control";
				case TeamViewerConnectionType.RSRemoteSupport:
					return "--remotecontrol";
				case TeamViewerConnectionType.FileTransfer:
					return "--vpn";
			}

			return string.Empty;
		}
	}

}
