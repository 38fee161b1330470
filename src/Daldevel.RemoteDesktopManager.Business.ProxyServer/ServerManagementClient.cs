using System;
using System.Net.Sockets;

namespace Daldevel.RemoteDesktopManager.Business.ProxyServer
{
	public class ServerManagementClient
	{
		public ServerManagementClient(ClientApplicationInfo client, string host, int port)
		{
			Client = client ?? new ClientApplicationInfo();
			Host = host;
			Port = port;
		}

		public ClientApplicationInfo Client { get; private set; }

		public string Host { get; private set; }

		public int Port { get; private set; }

		/// <summary>How long Ping waits for the server, in milliseconds.</summary>
		public int Timeout { get; set; } = 10000;

		/// <summary>Throws when the server cannot be reached (no host, port refused, timeout).</summary>
		public void Ping()
		{
			if (string.IsNullOrWhiteSpace(Host))
			{
				throw new InvalidOperationException("The host is required.");
			}

			if (Port <= 0 || Port > 65535)
			{
				throw new InvalidOperationException("The port must be between 1 and 65535.");
			}

			using (var tcp = new TcpClient())
			{
				var connecting = tcp.BeginConnect(Host.Trim(), Port, null, null);
				if (!connecting.AsyncWaitHandle.WaitOne(Timeout))
				{
					throw new TimeoutException(string.Format("{0}:{1} did not answer within {2} s.", Host, Port, Timeout / 1000));
				}

				tcp.EndConnect(connecting);
			}
		}
	}
}
