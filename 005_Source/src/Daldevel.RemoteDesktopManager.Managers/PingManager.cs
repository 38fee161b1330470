// PingManager: whether a host answers, by a TCP connection to its port (or an ICMP echo when no port is given).
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PingManager
	{
		private const int TimeoutMilliseconds = 3000;

		public static bool IsOnline(IsOnlineParameter parameter)
		{
			if (parameter == null || string.IsNullOrWhiteSpace(parameter.Host))
			{
				return false;
			}

			try
			{
				if (parameter.Port <= 0)
				{
					using (var ping = new Ping())
					{
						return ping.Send(parameter.Host, TimeoutMilliseconds).Status == IPStatus.Success;
					}
				}

				using (var client = new TcpClient())
				{
					var connect = client.BeginConnect(parameter.Host, parameter.Port, null, null);
					if (!connect.AsyncWaitHandle.WaitOne(TimeoutMilliseconds))
					{
						return false;
					}

					client.EndConnect(connect);
					return client.Connected;
				}
			}
			catch (Exception ex) when (ex is SocketException || ex is PingException || ex is InvalidOperationException)
			{
				LogManager.LogDebug(ex, DebugLevel.Debug);
				return false;
			}
		}
	}
}
