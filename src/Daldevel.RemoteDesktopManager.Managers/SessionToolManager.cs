using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class SessionToolManager
	{
		private static readonly System.Collections.Generic.Dictionary<Guid, global::RemoteDesktopManager.AddOn.ISessionToolAddOn> addOns = new System.Collections.Generic.Dictionary<Guid, global::RemoteDesktopManager.AddOn.ISessionToolAddOn>();

		/// <summary>
		/// Keeps a session tool add-on that was loaded (one per add-on ID).
		/// </summary>
		public static void RegisterAddOn(global::RemoteDesktopManager.AddOn.ISessionToolAddOn sessionToolAddOn)
		{
			if (sessionToolAddOn != null)
			{
				addOns[sessionToolAddOn.AddOnID] = sessionToolAddOn;
			}
		}

		/// <summary>
		/// The entry as a tool sees it: its variables applied, and its credentials resolved when asked.
		/// </summary>
		public static Connection PrepareConnection(Connection connection, bool resolveCredentials = false)
		{
			if (connection == null)
			{
				return null;
			}

			Connection prepared = VariableService.ApplyVariables(false, false, connection);
			if (resolveCredentials)
			{
				prepared.Tools.PreparedUserName = ConnectionTypeManager.GetHostUserName(prepared, true);
				prepared.Tools.PreparedDomain = ConnectionTypeManager.GetHostDomain(prepared, true);
				prepared.Tools.PreparedPassword = ConnectionTypeManager.GetHostPassword(prepared, true);
			}

			return prepared;
		}

		/// <summary>
		/// When the tool runs on a session it has just opened, it waits for the session to come up first.
		/// </summary>
		public static void ProcessExecuteScriptMode(ExecuteMacroScriptMode mode)
		{
			if (mode == ExecuteMacroScriptMode.Open)
			{
				Thread.Sleep(1000);
			}
		}

		/// <summary>
		/// A macro/script tool applies to an entry when the entry has the host the tool needs.
		/// </summary>
		public static bool IsSessionToolVisible(Connection connection, Connection sessionTool)
		{
			if (connection == null || sessionTool == null)
			{
				return false;
			}

			return !sessionTool.Tools.AlwaysRequireHost || !string.IsNullOrEmpty(ConnectionTypeManager.GetHost(connection));
		}

		/// <summary>
		/// The built-in tools (ping, trace route, Wake-on-LAN, inventory) work on an entry that has a host.
		/// </summary>
		public static bool IsNativeSessionToolVisible(Connection connection, string toolTag)
		{
			return connection != null && connection.ConnectionType != ConnectionType.Group
				&& !string.IsNullOrEmpty(ConnectionTypeManager.GetHost(connection));
		}

		#region Network tools

		public static void Ping(IConnectionSource source, bool continuous, bool showResult)
		{
			foreach (string host in HostsOf(source))
			{
				string output = Run("ping", (continuous ? "-c 30 " : "-c 4 ") + host);
				if (showResult)
				{
					UIService.ShowMessage(output);
				}
			}
		}

		public static void TraceRoute(IConnectionSource source)
		{
			foreach (string host in HostsOf(source))
			{
				UIService.ShowMessage(Run("traceroute", host));
			}
		}

		/// <summary>
		/// Sends the Wake-on-LAN magic packet (six 0xFF bytes, then the MAC address sixteen times) to each selected entry's MAC address.
		/// </summary>
		public static void WakeOnLan(IConnectionSource source)
		{
			foreach (Connection connection in source.CurrentConnections)
			{
				byte[] mac = ParseMac(connection.MetaInformation.MAC);
				if (mac == null)
				{
					continue;
				}

				var packet = new byte[6 + 16 * 6];
				for (int i = 0; i < 6; i++)
				{
					packet[i] = 0xFF;
				}

				for (int i = 0; i < 16; i++)
				{
					Buffer.BlockCopy(mac, 0, packet, 6 + i * 6, 6);
				}

				using (var client = new UdpClient())
				{
					client.EnableBroadcast = true;
					client.Send(packet, packet.Length, new IPEndPoint(IPAddress.Broadcast, 9));
				}
			}
		}

		/// <summary>
		/// The terminal sessions of the selected servers, as the host's session query lists them.
		/// </summary>
		public static void OpenTerminalSessions(IConnectionSource source)
		{
			foreach (string host in HostsOf(source))
			{
				UIService.ShowMessage(UIResources.mnuTerminalSessions + " " + host + Environment.NewLine + Run("ssh", "-o BatchMode=yes -- " + Quote(host) + " who"));
			}
		}

		/// <summary>
		/// Opens the inventory report of the entry's host in a tab; a host whose name does not resolve is told.
		/// </summary>
		public static void StartInventoryReport(Connection connection)
		{
			string host = connection != null ? ConnectionTypeManager.GetHost(connection) : null;
			if (string.IsNullOrEmpty(host))
			{
				return;
			}

			if (PingManager.ResolveHostIP(host) == null)
			{
				UIService.ShowWarningMessage(MsgResources.UnableToResolveHostName);
				return;
			}

			ConnectionManager.OpenConnection(new Connection
			{
				ID = Guid.NewGuid(),
				Name = connection.Name,
				ConnectionType = ConnectionType.InventoryReport,
				OpenEmbedded = true,
				InventoryReport = new InventoryReportConnection { Host = host }
			});
		}

		/// <summary>
		/// The inventory report of a computer (name, system, processors, memory, addresses): the local computer when
		/// <paramref name="local"/> is true or no host is given, else the host, read over ssh as the user.
		/// </summary>
		public static void StartInventoryReport(string title, string scriptName, string host, string userName, string password, string domain, bool local, RemoteCommandConnection remoteCommand)
		{
			string report = null;
			UIService.ShowWaitProgress(title, () =>
			{
				if (local || string.IsNullOrEmpty(host))
				{
					report = LocalInventory();
				}
				else
				{
					var target = string.IsNullOrEmpty(userName) ? host : userName + "@" + host;
					report = Run("ssh", "-o BatchMode=yes -- " + Quote(target) + " \"hostname; uname -a; nproc; grep MemTotal /proc/meminfo; hostname -I\"");
				}
			});

			UIService.ShowMessage(title + " (" + scriptName + ")" + Environment.NewLine + report);
		}

		private static string LocalInventory()
		{
			var sb = new StringBuilder();
			sb.AppendLine("Computer: " + Environment.MachineName);
			sb.AppendLine("User: " + Environment.UserName);
			sb.AppendLine("System: " + Environment.OSVersion + (Environment.Is64BitOperatingSystem ? " (64-bit)" : " (32-bit)"));
			sb.AppendLine("Processors: " + Environment.ProcessorCount);

			const string memInfo = "/proc/meminfo";
			if (System.IO.File.Exists(memInfo))
			{
				var total = System.IO.File.ReadAllLines(memInfo).FirstOrDefault(l => l.StartsWith("MemTotal:", StringComparison.Ordinal));
				if (total != null)
				{
					sb.AppendLine("Memory: " + total.Substring("MemTotal:".Length).Trim());
				}
			}

			try
			{
				foreach (var address in Dns.GetHostAddresses(Dns.GetHostName()))
				{
					sb.AppendLine("Address: " + address);
				}
			}
			catch (SocketException)
			{
			}

			return sb.ToString();
		}

		private static string[] HostsOf(IConnectionSource source)
		{
			return source.CurrentConnections
				.Select(c => ConnectionTypeManager.GetHost(c))
				.Where(h => !string.IsNullOrEmpty(h))
				.Distinct()
				.ToArray();
		}

		// One argument for Run: double-quoted, with its backslashes and quotes escaped, so spaces don't split it.
		private static string Quote(string argument)
		{
			return "\"" + argument.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}

		private static string Run(string program, string arguments)
		{
			try
			{
				var info = new ProcessStartInfo(program, arguments)
				{
					UseShellExecute = false,
					RedirectStandardOutput = true,
					RedirectStandardError = true,
					CreateNoWindow = true
				};

				using (Process process = Process.Start(info))
				{
					var output = new StringBuilder(process.StandardOutput.ReadToEnd());
					output.Append(process.StandardError.ReadToEnd());
					process.WaitForExit();
					return output.ToString();
				}
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
		}

		private static byte[] ParseMac(string mac)
		{
			if (string.IsNullOrEmpty(mac))
			{
				return null;
			}

			string hex = new string(mac.Where(Uri.IsHexDigit).ToArray());
			if (hex.Length != 12)
			{
				return null;
			}

			var bytes = new byte[6];
			for (int i = 0; i < 6; i++)
			{
				bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
			}

			return bytes;
		}

		#endregion
	}
}
