using System;
using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Business
{
	public static partial class ScreenConnectHelper
	{
		/// <summary>
		/// Asks which session to join (the entry's session name as the default, or as the filter to complete);
		/// the settings of the entry for that session, or null when the user cancels.
		/// </summary>
		public static ScreenConnectConnection SelectExistingSession(ScreenConnectConnection connection, string version)
		{
			if (connection == null)
			{
				return null;
			}

			var name = Kernel.UIService.ShowTextFieldDialog(connection.ConnectionType + " session", connection.SessionMachineName);
			if (string.IsNullOrWhiteSpace(name))
			{
				return null;
			}

			var selected = connection.Clone();
			selected.SessionMachineName = name.Trim();
			selected.AlwaysAskForSession = false;
			selected.SessionNameAsFilter = false;
			return selected;
		}

		/// <summary>The address of the session on the host page of the server.</summary>
		public static string GetSessionUrl(ScreenConnectConnection connection)
		{
			var host = (connection.Host ?? string.Empty).Trim().TrimEnd('/');
			if (!host.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !host.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				host = "https://" + host;
			}

			var session = Uri.EscapeDataString(connection.SessionMachineName ?? string.Empty);
			return string.Format("{0}/Host#{1}///{2}/Join", host, connection.ConnectionType, session);
		}

		/// <summary>Starts the client on the session of the entry; null when the entry names no server.</summary>
		public static Process StartClient(ScreenConnectConnection connection, string version)
		{
			if (connection == null || string.IsNullOrWhiteSpace(connection.Host))
			{
				return null;
			}

			return Process.Start(new ProcessStartInfo("open", "\"" + GetSessionUrl(connection).Replace("\"", "%22") + "\"") { UseShellExecute = false });
		}
	}
}
