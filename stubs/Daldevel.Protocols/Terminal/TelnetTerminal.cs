// Stands in for Daldevel.Protocols' TelnetTerminal: Telnet (RFC 854) over a plain socket in a terminal view, with
// the option negotiation a terminal needs, automatic login at the expected prompts, and PuTTY's proxy settings.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Daldevel.Protocols
{
	public class TelnetTerminal : StreamTerminal
	{
		private const byte IAC = 255, DONT = 254, DO = 253, WONT = 252, WILL = 251, SB = 250, SE = 240;
		private const byte OptEcho = 1, OptSuppressGoAhead = 3, OptTerminalType = 24, OptWindowSize = 31;

		private Socket m_socket;
		private NetworkStream m_stream;
		private readonly StringBuilder m_recent = new StringBuilder();
		private bool m_userSent;
		private bool m_passwordSent;
		private int m_iacState;
		private byte m_iacCommand;
		private MemoryStream m_subnegotiation;

		public TelnetTerminal()
		{
			Port = 23;
		}

		// As PuTTY numbers them: 0 none, 1 SOCKS4, 2 SOCKS5, 3 HTTP, 4 Telnet (ProxyConnectCommand).
		public int ProxyType { get; set; }
		public string ProxyHost { get; set; }
		public int ProxyPort { get; set; }
		public string ProxyUser { get; set; }
		public SecretString ProxyPassword { get; set; }
		// Hosts reached without the proxy, separated by commas or spaces ("*" matches any part).
		public string ProxyExclusion { get; set; }
		// Whether connections to this machine go through the proxy too.
		public bool ProxyIncludeLocal { get; set; }
		// As PuTTY: 0 the name is resolved here, 1 automatic, 2 the proxy resolves it.
		public int ProxyDnsLookup { get; set; }
		// For a Telnet proxy: the command sent, with %host, %port, %user and %pass replaced, \n for a new line.
		public string ProxyConnectCommand { get; set; }

		// The prompts after which the user name and the password are typed; "login:" and "password:" when empty.
		public string ExpectedUserPrompt { get; set; }

		protected override void Open()
		{
			m_userSent = m_passwordSent = false;
			m_recent.Length = 0;
			m_iacState = 0;

			var port = Port <= 0 ? 23 : Port;
			if (!UsesProxy())
			{
				m_socket = ProxySocket.ConnectDirect(Host, port, InternetProtocol);
			}
			else if (ProxyType == 4)
			{
				m_socket = ProxySocket.ConnectDirect(ProxyHost, ProxyPort <= 0 ? 23 : ProxyPort, NetworkFamilyHint.Default);
				var command = (string.IsNullOrEmpty(ProxyConnectCommand) ? "connect %host %port\\n" : ProxyConnectCommand)
					.Replace("%host", Host).Replace("%port", port.ToString())
					.Replace("%user", ProxyUser ?? string.Empty).Replace("%pass", ProxyPassword.ToPlain())
					.Replace("\\n", "\n").Replace("\\r", "\r");
				var bytes = Encoding.ASCII.GetBytes(command);
				m_socket.Send(bytes);
			}
			else
			{
				var type = ProxyType == 1 ? Protocols.ProxyType.Socks4 : ProxyType == 2 ? Protocols.ProxyType.Socks5 : Protocols.ProxyType.Http;
				m_socket = ProxySocket.Connect(Host, port, InternetProtocol, type, ProxyHost, ProxyPort, ProxyUser, ProxyPassword.ToPlain(), ProxyDnsLookup != 0);
			}
			m_stream = new NetworkStream(m_socket, true);
		}

		private bool UsesProxy()
		{
			if (ProxyType <= 0 || ProxyType > 4 || string.IsNullOrEmpty(ProxyHost))
				return false;

			IPAddress address;
			bool local = Host == "localhost" || (IPAddress.TryParse(Host, out address) && IPAddress.IsLoopback(address));
			if (local && !ProxyIncludeLocal)
				return false;

			var patterns = (ProxyExclusion ?? string.Empty).Split(new[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
			return !patterns.Any(p => Matches(Host, p));
		}

		private static bool Matches(string host, string pattern)
		{
			var regex = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("\\*", ".*") + "$";
			return System.Text.RegularExpressions.Regex.IsMatch(host, regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		}

		protected override int Read(byte[] buffer)
		{
			return m_stream.Read(buffer, 0, buffer.Length);
		}

		protected override void Write(byte[] data, int offset, int count)
		{
			// A data byte 255 is sent twice, as Telnet wants.
			var output = new MemoryStream();
			for (int i = offset; i < offset + count; i++)
			{
				output.WriteByte(data[i]);
				if (data[i] == IAC)
					output.WriteByte(IAC);
			}
			var bytes = output.ToArray();
			m_stream.Write(bytes, 0, bytes.Length);
		}

		protected override void CloseSession()
		{
			var stream = m_stream;
			m_stream = null;
			stream?.Dispose();
			m_socket = null;
		}

		protected override CompletionCode ToCompletionCode(Exception ex)
		{
			if (ex is ProxyAuthenticationException)
				return CompletionCode.ProxyFailed;
			var socket = ex as SocketException ?? ex.InnerException as SocketException;
			if (socket != null)
				return socket.SocketErrorCode == SocketError.HostNotFound || socket.SocketErrorCode == SocketError.NoData
					? CompletionCode.HostNotFound
					: CompletionCode.ConnectionFailed;
			if (ex is IOException)
				return CompletionCode.ConnectionLost;
			return CompletionCode.Failed;
		}

		// Takes the Telnet commands out of what was received, answers them, and logs in at the prompts.
		protected override int OnReceived(byte[] buffer, int count)
		{
			int kept = 0;
			for (int i = 0; i < count; i++)
			{
				byte b = buffer[i];
				switch (m_iacState)
				{
					case 0:
						if (b == IAC)
							m_iacState = 1;
						else
							buffer[kept++] = b;
						break;
					case 1:
						if (b == IAC)
						{
							buffer[kept++] = b;
							m_iacState = 0;
						}
						else if (b == DO || b == DONT || b == WILL || b == WONT)
						{
							m_iacCommand = b;
							m_iacState = 2;
						}
						else if (b == SB)
						{
							m_subnegotiation = new MemoryStream();
							m_iacState = 3;
						}
						else
							m_iacState = 0;
						break;
					case 2:
						Negotiate(m_iacCommand, b);
						m_iacState = 0;
						break;
					case 3:
						if (b == IAC)
							m_iacState = 4;
						else
							m_subnegotiation.WriteByte(b);
						break;
					case 4:
						if (b == SE)
						{
							Subnegotiate(m_subnegotiation.ToArray());
							m_iacState = 0;
						}
						else
						{
							m_subnegotiation.WriteByte(b);
							m_iacState = 3;
						}
						break;
				}
			}

			if (kept > 0)
				CheckLoginPrompts(Encoding.UTF8.GetString(buffer, 0, kept));
			return kept;
		}

		private void Negotiate(byte command, byte option)
		{
			WriteLog(LogType.Verbose, LogLevel.Debug, "Telnet option " + command + " " + option);
			if (command == DO)
			{
				bool accept = option == OptTerminalType || option == OptWindowSize || option == OptSuppressGoAhead;
				SendRaw(IAC, accept ? WILL : WONT, option);
				if (option == OptWindowSize)
				{
					var columns = TerminalControl.Columns;
					var rows = TerminalControl.Rows;
					SendRaw(IAC, SB, OptWindowSize, (byte)(columns >> 8), (byte)columns, (byte)(rows >> 8), (byte)rows, IAC, SE);
				}
			}
			else if (command == WILL)
			{
				bool accept = option == OptEcho || option == OptSuppressGoAhead;
				SendRaw(IAC, accept ? DO : DONT, option);
			}
		}

		private void Subnegotiate(byte[] data)
		{
			// TERMINAL-TYPE SEND: answer IS "XTERM".
			if (data.Length >= 2 && data[0] == OptTerminalType && data[1] == 1)
			{
				var name = Encoding.ASCII.GetBytes("XTERM");
				var reply = new byte[] { IAC, SB, OptTerminalType, 0 }.Concat(name).Concat(new byte[] { IAC, SE }).ToArray();
				SendRaw(reply);
			}
		}

		private void SendRaw(params byte[] bytes)
		{
			m_stream?.Write(bytes, 0, bytes.Length);
		}

		private void CheckLoginPrompts(string text)
		{
			if (m_userSent && m_passwordSent)
				return;

			m_recent.Append(text);
			if (m_recent.Length > 512)
				m_recent.Remove(0, m_recent.Length - 512);
			var recent = m_recent.ToString().TrimEnd();

			var userPrompt = string.IsNullOrEmpty(ExpectedUserPrompt) ? "login:" : ExpectedUserPrompt;
			var passwordPrompt = string.IsNullOrEmpty(ExpectedPasswordPrompt) ? "password:" : ExpectedPasswordPrompt;

			if (!m_userSent && !string.IsNullOrEmpty(User) && recent.EndsWith(userPrompt.Trim(), StringComparison.OrdinalIgnoreCase))
			{
				m_userSent = true;
				m_recent.Length = 0;
				var bytes = Encoding.UTF8.GetBytes(User + "\r\n");
				Write(bytes, 0, bytes.Length);
			}
			else if (!m_passwordSent && !SecretString.IsNullOrEmpty(Password) && recent.EndsWith(passwordPrompt.Trim(), StringComparison.OrdinalIgnoreCase))
			{
				m_passwordSent = true;
				m_userSent = true;
				m_recent.Length = 0;
				var bytes = Encoding.UTF8.GetBytes(Password.ToPlain() + "\r\n");
				Write(bytes, 0, bytes.Length);
			}
		}
	}
}
