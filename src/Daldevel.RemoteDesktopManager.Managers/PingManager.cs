using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PingManager
	{
		private const int TimeoutMilliseconds = 3000;

		private static readonly Regex MacPattern = new Regex(@"([0-9a-fA-F]{1,2}[:-]){5}[0-9a-fA-F]{1,2}", RegexOptions.Compiled);

		public static bool IsValidIP(string value)
		{
			IPAddress address;
			return !string.IsNullOrWhiteSpace(value) && IPAddress.TryParse(value.Trim(), out address);
		}

		/// <summary>The address of the host (an IPv4 one when asked and there is one); null when the name is unknown.</summary>
		public static IPAddress ResolveHostIP(string host, bool preferIPv4 = false)
		{
			if (string.IsNullOrWhiteSpace(host))
			{
				return null;
			}

			IPAddress address;
			if (IPAddress.TryParse(host.Trim(), out address))
			{
				return address;
			}

			try
			{
				var addresses = Dns.GetHostAddresses(host.Trim());
				return (preferIPv4 ? addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) : null) ?? addresses.FirstOrDefault();
			}
			catch (SocketException ex)
			{
				LogManager.LogDebug(ex, DebugLevel.Debug);
				return null;
			}
		}

		public static bool ExecutePing(IPAddress address)
		{
			if (address == null)
			{
				return false;
			}

			try
			{
				using (var ping = new Ping())
				{
					return ping.Send(address, TimeoutMilliseconds).Status == IPStatus.Success;
				}
			}
			catch (Exception ex) when (ex is PingException || ex is InvalidOperationException)
			{
				LogManager.LogDebug(ex, DebugLevel.Debug);
				return false;
			}
		}

		/// <summary>True when a TCP connection to the port opens within the time (milliseconds).</summary>
		public static bool ExecutePortScan(string host, int port, int timeout)
		{
			if (string.IsNullOrWhiteSpace(host) || port <= 0)
			{
				return false;
			}

			try
			{
				using (var client = new TcpClient())
				{
					var connect = client.BeginConnect(host, port, null, null);
					if (!connect.AsyncWaitHandle.WaitOne(timeout > 0 ? timeout : TimeoutMilliseconds))
					{
						return false;
					}

					client.EndConnect(connect);
					return client.Connected;
				}
			}
			catch (Exception ex) when (ex is SocketException || ex is InvalidOperationException)
			{
				LogManager.LogDebug(ex, DebugLevel.Debug);
				return false;
			}
		}

		/// <summary>The first host of the list that answers, by an echo or on the entry's port; null when none does.</summary>
		public static string IsOnlineAlternateHostList(Connection connection, List<string> hosts, PingConnectionMethod method)
		{
			if (hosts == null)
			{
				return null;
			}

			var port = ConnectionTypeManager.GetHostPort(connection);
			foreach (var host in hosts.Where(h => !string.IsNullOrWhiteSpace(h)))
			{
				var online = method == PingConnectionMethod.Port
					? ExecutePortScan(host, port, TimeoutMilliseconds)
					: ExecutePing(ResolveHostIP(host, true));
				if (online)
				{
					return host;
				}
			}

			return null;
		}

		/// <summary>
		/// The MAC address of a host of the local network, from the system's ARP table (filled by an echo to the host
		/// first); null when the host is not on the local network.
		/// </summary>
		public static string GetMACAddress(string host)
		{
			var address = ResolveHostIP(host, true);
			if (address == null)
			{
				return null;
			}

			ExecutePing(address);

			const string linuxTable = "/proc/net/arp";
			if (File.Exists(linuxTable))
			{
				foreach (var line in File.ReadAllLines(linuxTable).Skip(1))
				{
					var fields = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (fields.Length > 3 && fields[0] == address.ToString() && fields[3] != "00:00:00:00:00:00")
					{
						return fields[3].ToUpperInvariant();
					}
				}

				return null;
			}

			try
			{
				using (var arp = Process.Start(new ProcessStartInfo("arp", "-n " + address) { RedirectStandardOutput = true, UseShellExecute = false, CreateNoWindow = true }))
				{
					var output = arp.StandardOutput.ReadToEnd();
					arp.WaitForExit(TimeoutMilliseconds);
					var match = MacPattern.Match(output);
					return match.Success ? match.Value.ToUpperInvariant() : null;
				}
			}
			catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is InvalidOperationException)
			{
				LogManager.LogDebug(ex, DebugLevel.Debug);
				return null;
			}
		}

		/// <summary>Sends the Wake-on-LAN packet for the entry's MAC address to the local network; false without a valid address.</summary>
		public static bool WakeUp(Connection connection)
		{
			var mac = connection?.MetaInformation?.MAC;
			if (string.IsNullOrWhiteSpace(mac))
			{
				return false;
			}

			var hex = Regex.Replace(mac, "[^0-9a-fA-F]", string.Empty);
			if (hex.Length != 12)
			{
				return false;
			}

			var packet = new byte[6 + 16 * 6];
			for (var i = 0; i < 6; i++)
			{
				packet[i] = 0xFF;
			}

			for (var repeat = 0; repeat < 16; repeat++)
			{
				for (var i = 0; i < 6; i++)
				{
					packet[6 + repeat * 6 + i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
				}
			}

			try
			{
				using (var client = new UdpClient())
				{
					client.EnableBroadcast = true;
					client.Send(packet, packet.Length, new IPEndPoint(IPAddress.Broadcast, 9));
				}

				return true;
			}
			catch (SocketException ex)
			{
				LogManager.LogError(ex);
				return false;
			}
		}

		public static bool IsOnline(IsOnlineParameter parameter)
		{
			if (parameter == null || string.IsNullOrWhiteSpace(parameter.Host))
			{
				return false;
			}

			return parameter.Port > 0
				? ExecutePortScan(parameter.Host, parameter.Port, TimeoutMilliseconds)
				: ExecutePing(ResolveHostIP(parameter.Host, true));
		}
	}
}
