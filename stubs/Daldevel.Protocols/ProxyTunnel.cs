// Stands in for Daldevel.Protocols' ProxyTunnel: listens on a local port and carries each connection made to it
// through an HTTP CONNECT or SOCKS proxy to the destination host and port.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Daldevel.Protocols
{
	public class ProxyTunnel
	{
		private TcpListener m_listener;
		private Thread m_acceptThread;
		private volatile bool m_stopping;

		public ProxyType ProxyType { get; set; }
		public string ProxyHost { get; set; }
		public int ProxyPort { get; set; }
		public string ProxyUser { get; set; }
		public SecretString ProxyPassword { get; set; }

		public string LocalHost { get; set; }
		// The local port to listen on; 0 picks a free one, which is set here once listening.
		public int LocalPort { get; set; }

		public string Host { get; set; }
		public int Port { get; set; }

		public CompletionCode TerminationCode { get; private set; }

		public bool IsConnected
		{
			get { return m_listener != null; }
		}

		// Raised once the tunnel listens (Success) or could not start.
		public event EventHandler<CompletionCode> Completed;
		public event EventHandler Disconnected;
		public event LogEventHandler Log;
		// Asked when the proxy refuses the credentials; an empty answer stops the retry.
		public event NeedPasswordEventHandler NeedProxyPassword;

		public void Connect()
		{
			if (m_listener != null)
				return;

			m_stopping = false;
			TerminationCode = CompletionCode.Success;
			try
			{
				var address = string.IsNullOrEmpty(LocalHost) || LocalHost == "localhost"
					? IPAddress.Loopback
					: ProxySocket.Resolve(LocalHost, NetworkFamilyHint.Default);
				m_listener = new TcpListener(address, LocalPort);
				m_listener.Start();
				LocalPort = ((IPEndPoint)m_listener.LocalEndpoint).Port;
			}
			catch (Exception ex)
			{
				m_listener = null;
				TerminationCode = CompletionCode.ConnectionFailed;
				WriteLog(LogType.Error, "Unable to listen on " + LocalHost + ":" + LocalPort + ": " + ex.Message + Environment.NewLine);
				Completed?.Invoke(this, TerminationCode);
				return;
			}

			WriteLog(LogType.Info, string.Format("Listening on {0}:{1}, forwarding to {2}:{3} through {4} proxy {5}:{6}{7}",
				string.IsNullOrEmpty(LocalHost) ? "localhost" : LocalHost, LocalPort, Host, Port, ProxyType, ProxyHost, ProxyPort, Environment.NewLine));

			m_acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "ProxyTunnel" };
			m_acceptThread.Start();

			Completed?.Invoke(this, CompletionCode.Success);
		}

		public void Disconnect()
		{
			var listener = m_listener;
			if (listener == null)
				return;

			m_stopping = true;
			m_listener = null;
			listener.Stop();
			WriteLog(LogType.Info, "Tunnel closed" + Environment.NewLine);
			Disconnected?.Invoke(this, EventArgs.Empty);
		}

		private void AcceptLoop()
		{
			var listener = m_listener;
			while (!m_stopping && listener != null)
			{
				Socket client;
				try
				{
					client = listener.AcceptSocket();
				}
				catch (Exception)
				{
					break;
				}

				var thread = new Thread(() => Serve(client)) { IsBackground = true };
				thread.Start();
			}

			if (!m_stopping)
			{
				TerminationCode = CompletionCode.ConnectionLost;
				m_listener = null;
				Disconnected?.Invoke(this, EventArgs.Empty);
			}
		}

		private void Serve(Socket client)
		{
			WriteLog(LogType.Info, "Connection from " + client.RemoteEndPoint + Environment.NewLine);
			Socket remote = null;
			for (int attempt = 0; attempt < 3 && remote == null; attempt++)
			{
				try
				{
					remote = ProxySocket.Connect(Host, Port, NetworkFamilyHint.Default, ProxyType, ProxyHost, ProxyPort, ProxyUser, ProxyPassword.ToPlain(), ProxyType != ProxyType.Socks4);
				}
				catch (ProxyAuthenticationException ex)
				{
					WriteLog(LogType.Error, ex.Message + Environment.NewLine);
					var handler = NeedProxyPassword;
					var password = handler != null ? handler(this) : null;
					if (SecretString.IsNullOrEmpty(password))
						break;
					ProxyPassword = password;
				}
				catch (Exception ex)
				{
					WriteLog(LogType.Error, "Unable to reach " + Host + ":" + Port + " through the proxy: " + ex.Message + Environment.NewLine);
					break;
				}
			}

			if (remote == null)
			{
				client.Close();
				return;
			}

			ProxySocket.Pipe(client, remote);
			WriteLog(LogType.Info, "Connection closed" + Environment.NewLine);
		}

		private void WriteLog(LogType type, string message)
		{
			Log?.Invoke(this, type, message);
		}
	}
}
