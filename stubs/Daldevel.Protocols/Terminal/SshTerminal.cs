// Stands in for Daldevel.Protocols' SshTerminal: an SSH shell in a terminal view, with a jump host, a proxy and
// local, remote and dynamic port forwards, handing on to SSH.NET.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Renci.SshNet;

namespace Daldevel.Protocols
{
	public class SshTerminal : StreamTerminal
	{
		private enum TunnelKind { Local, Remote, Dynamic }

		private sealed class Tunnel
		{
			public TunnelKind Kind;
			public string SourceHost;
			public int SourcePort;
			public string DestinationHost;
			public int DestinationPort;
		}

		private readonly List<Tunnel> m_tunnels = new List<Tunnel>();
		private SshClient m_jumpClient;
		private ForwardedPortLocal m_jumpPort;
		private SshClient m_client;
		private ShellStream m_shell;
		private SshLogin m_login;

		private readonly object m_promptLock = new object();
		private StringBuilder m_promptLine;
		private bool m_promptEcho;

		public SshTerminal()
		{
			Port = 22;
		}

		// SSH.NET has no agent: with UseAgent the user's default key files that need no passphrase are tried.
		public bool UseAgent { get; set; }
		public string KeyFilePath { get; set; }
		public string KeyData { get; set; }
		public SecretString KeyFilePassword { get; set; }

		public string JumpHost { get; set; }
		public ushort JumpPort { get; set; } = 22;
		public string JumpUser { get; set; }
		public SecretString JumpPassword { get; set; }
		public string JumpKeyFilePath { get; set; }
		public string JumpKeyData { get; set; }
		public SecretString JumpKeyFilePassword { get; set; }

		public ProxyType ProxyType { get; set; }
		public string ProxyHost { get; set; }
		public int ProxyPort { get; set; }
		public string ProxyUser { get; set; }
		public SecretString ProxyPassword { get; set; }
		public ProxyResolveHint ProxyDnsLookup { get; set; }

		// SSH.NET forwards neither X11 nor the agent: these are kept and reported in the log.
		public bool X11Forwarding { get; set; }
		public string X11Authentication { get; set; }
		public string X11AuthorityFile { get; set; }
		public string X11Display { get; set; }
		public bool AgentForwarding { get; set; }

		public bool TcpKeepAlive { get; set; }
		// Seconds between keep-alive messages; 0 for none.
		public int PingInterval { get; set; }

		// Keyboard-interactive questions that the password does not answer are asked in the terminal.
		public bool InteractiveAuthOnTerminal { get; set; }

		// Asked when the server's key is unknown or changed; with no handler the key is refused.
		public event SshServerAuthenticationEventHandler SshServerAuthentication;

		public void ClearAllTunnels()
		{
			m_tunnels.Clear();
		}

		// Listens on sourceHost:sourcePort here and forwards to destinationHost:destinationPort from the server.
		public void AddForwardTunnel(int sourcePort, string sourceHost, int destinationPort, string destinationHost)
		{
			m_tunnels.Add(new Tunnel { Kind = TunnelKind.Local, SourcePort = sourcePort, SourceHost = sourceHost, DestinationPort = destinationPort, DestinationHost = destinationHost });
		}

		// Listens on sourceHost:sourcePort on the server and forwards to destinationHost:destinationPort from here.
		public void AddReverseTunnel(int sourcePort, string sourceHost, int destinationPort, string destinationHost)
		{
			m_tunnels.Add(new Tunnel { Kind = TunnelKind.Remote, SourcePort = sourcePort, SourceHost = sourceHost, DestinationPort = destinationPort, DestinationHost = destinationHost });
		}

		// A SOCKS proxy on sourceHost:sourcePort here whose connections leave from the server.
		public void AddDynamicTunnel(int sourcePort, string sourceHost)
		{
			m_tunnels.Add(new Tunnel { Kind = TunnelKind.Dynamic, SourcePort = sourcePort, SourceHost = sourceHost });
		}

		protected override void Open()
		{
			if (X11Forwarding)
				WriteLog(LogType.Warning, LogLevel.Normal, "X11 forwarding is not available.");
			if (AgentForwarding)
				WriteLog(LogType.Warning, LogLevel.Normal, "Agent forwarding is not available.");

			m_login = CreateLogin(Host, Port, User, Password, KeyFilePath, KeyData, KeyFilePassword);
			m_login.UseDefaultKeys = UseAgent;
			m_login.Family = InternetProtocol;

			ConnectionInfo info;
			if (!string.IsNullOrEmpty(JumpHost))
			{
				var jump = CreateLogin(JumpHost, JumpPort, string.IsNullOrEmpty(JumpUser) ? User : JumpUser, JumpPassword, JumpKeyFilePath, JumpKeyData, JumpKeyFilePassword);
				SetProxy(jump);
				m_jumpClient = new SshClient(jump.CreateConnectionInfo());
				jump.Attach(m_jumpClient);
				WriteLog(LogType.Info, LogLevel.Normal, "Connecting to the jump host " + JumpHost + ":" + JumpPort);
				try
				{
					m_jumpClient.Connect();
				}
				catch (Exception)
				{
					m_login.ServerKeyRefused = jump.ServerKeyRefused;
					throw;
				}
				m_jumpPort = new ForwardedPortLocal("127.0.0.1", 0, Host, (uint)Port);
				m_jumpClient.AddForwardedPort(m_jumpPort);
				m_jumpPort.Start();
				info = m_login.CreateConnectionInfo("127.0.0.1", (int)m_jumpPort.BoundPort);
			}
			else
			{
				SetProxy(m_login);
				if (ProxyType != ProxyType.None && ProxyDnsLookup == ProxyResolveHint.Local)
					m_login.Family = InternetProtocol == NetworkFamilyHint.Default ? NetworkFamilyHint.IPv4 : InternetProtocol;
				info = m_login.CreateConnectionInfo();
			}

			m_client = new SshClient(info);
			m_login.Attach(m_client);
			if (PingInterval > 0)
				m_client.KeepAliveInterval = TimeSpan.FromSeconds(PingInterval);
			else if (TcpKeepAlive)
				m_client.KeepAliveInterval = TimeSpan.FromSeconds(60);
			m_client.Connect();
			WriteLog(LogType.Info, LogLevel.Verbose, "Server: " + m_client.ConnectionInfo.ServerVersion);

			StartTunnels();
			m_shell = m_client.CreateShellStream("xterm", (uint)TerminalControl.Columns, (uint)TerminalControl.Rows, 0, 0, 16384);
		}

		private SshLogin CreateLogin(string host, int port, string user, SecretString password, string keyPath, string keyData, SecretString keyPassword)
		{
			return new SshLogin
			{
				Host = host,
				Port = port <= 0 ? 22 : port,
				User = user,
				Password = password.ToPlain(),
				KeyPath = keyPath,
				KeyData = keyData,
				KeyPassword = keyPassword.ToPlain(),
				ExpectedPasswordPrompt = ExpectedPasswordPrompt,
				Prompt = AskInTerminal,
				CheckServer = AskServerKey,
				Log = (type, message) => WriteLog(type, type == LogType.Error ? LogLevel.Error : LogLevel.Verbose, message),
			};
		}

		private void SetProxy(SshLogin login)
		{
			login.ProxyType = ProxyType;
			login.ProxyHost = ProxyHost;
			login.ProxyPort = ProxyPort;
			login.ProxyUser = ProxyUser;
			login.ProxyPassword = ProxyPassword.ToPlain();
		}

		private SshServerAuthenticationResponse AskServerKey(SshServerAuthenticationCode code, string fingerprint)
		{
			var handler = SshServerAuthentication;
			return handler != null ? handler(this, code, fingerprint) : SshServerAuthenticationResponse.Close;
		}

		private void StartTunnels()
		{
			foreach (var tunnel in m_tunnels)
			{
				var source = string.IsNullOrEmpty(tunnel.SourceHost) ? "127.0.0.1" : tunnel.SourceHost;
				try
				{
					ForwardedPort port;
					switch (tunnel.Kind)
					{
						case TunnelKind.Local:
							port = new ForwardedPortLocal(source, (uint)tunnel.SourcePort, tunnel.DestinationHost, (uint)tunnel.DestinationPort);
							break;
						case TunnelKind.Remote:
							port = new ForwardedPortRemote(source, (uint)tunnel.SourcePort, string.IsNullOrEmpty(tunnel.DestinationHost) ? "127.0.0.1" : tunnel.DestinationHost, (uint)tunnel.DestinationPort);
							break;
						default:
							port = new ForwardedPortDynamic(source, (uint)tunnel.SourcePort);
							break;
					}
					port.Exception += (sender, e) => WriteLog(LogType.Error, LogLevel.Error, "Forward " + source + ":" + tunnel.SourcePort + ": " + e.Exception.Message);
					m_client.AddForwardedPort(port);
					port.Start();
					WriteLog(LogType.Info, LogLevel.Normal, string.Format("{0} forward {1}:{2} -> {3}:{4} started", tunnel.Kind, source, tunnel.SourcePort, tunnel.DestinationHost, tunnel.DestinationPort));
				}
				catch (Exception ex)
				{
					WriteLog(LogType.Error, LogLevel.Error, string.Format("{0} forward {1}:{2} failed: {3}", tunnel.Kind, source, tunnel.SourcePort, ex.Message));
				}
			}
		}

		// Asks a keyboard-interactive question in the terminal and waits for the typed line.
		private string AskInTerminal(string instruction, string prompt, bool echo)
		{
			if (!InteractiveAuthOnTerminal)
				return null;

			if (!string.IsNullOrEmpty(instruction))
				TerminalControl.WriteLine(instruction);
			TerminalControl.ShowText(prompt);
			lock (m_promptLock)
			{
				m_promptLine = new StringBuilder();
				m_promptEcho = echo;
				while (m_promptLine != null && !IsClosing)
				{
					if (m_promptLine.Length > 0 && m_promptLine[m_promptLine.Length - 1] == '\r')
					{
						var answer = m_promptLine.ToString(0, m_promptLine.Length - 1);
						m_promptLine = null;
						TerminalControl.ShowText("\n");
						return answer;
					}
					Monitor.Wait(m_promptLock, 500);
				}
				m_promptLine = null;
				return null;
			}
		}

		protected override void OnTypedWhileConnecting(byte[] bytes)
		{
			lock (m_promptLock)
			{
				if (m_promptLine == null)
					return;
				var text = Encoding.UTF8.GetString(bytes);
				foreach (var c in text)
				{
					if (c == '\x7f' || c == '\b')
					{
						if (m_promptLine.Length > 0)
						{
							m_promptLine.Length--;
							if (m_promptEcho)
								TerminalControl.ShowText("\b");
						}
					}
					else
					{
						m_promptLine.Append(c);
						if (m_promptEcho && c != '\r')
							TerminalControl.ShowText(c.ToString());
					}
				}
				Monitor.PulseAll(m_promptLock);
			}
		}

		protected override int Read(byte[] buffer)
		{
			return m_shell.Read(buffer, 0, buffer.Length);
		}

		protected override void Write(byte[] data, int offset, int count)
		{
			m_shell.Write(data, offset, count);
			m_shell.Flush();
		}

		protected override void CloseSession()
		{
			lock (m_promptLock)
				Monitor.PulseAll(m_promptLock);

			var shell = m_shell;
			m_shell = null;
			shell?.Dispose();

			var client = m_client;
			m_client = null;
			if (client != null)
			{
				foreach (var port in client.ForwardedPorts)
				{
					if (port.IsStarted)
						port.Stop();
				}
				if (client.IsConnected)
					client.Disconnect();
				client.Dispose();
			}

			m_jumpPort = null;
			var jump = m_jumpClient;
			m_jumpClient = null;
			if (jump != null)
			{
				if (jump.IsConnected)
					jump.Disconnect();
				jump.Dispose();
			}
		}

		protected override CompletionCode ToCompletionCode(Exception ex)
		{
			return (m_login ?? new SshLogin()).ToCompletionCode(ex);
		}
	}
}
