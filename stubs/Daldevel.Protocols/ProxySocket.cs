// Stands in for Daldevel.Protocols' proxy support: a TCP connection made directly or through an HTTP CONNECT,
// SOCKS4, SOCKS4a or SOCKS5 proxy.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Daldevel.Protocols
{
	internal sealed class ProxyAuthenticationException : IOException
	{
		public ProxyAuthenticationException(string message) : base(message)
		{
		}
	}

	internal static class ProxySocket
	{
		public static IPAddress Resolve(string host, NetworkFamilyHint family)
		{
			IPAddress address;
			if (IPAddress.TryParse(host, out address))
				return address;

			var addresses = Dns.GetHostAddresses(host);
			IPAddress found = null;
			if (family == NetworkFamilyHint.IPv4)
				found = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
			else if (family == NetworkFamilyHint.IPv6)
				found = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetworkV6);
			else
				found = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses.FirstOrDefault();

			if (found == null)
				throw new SocketException((int)SocketError.HostNotFound);
			return found;
		}

		public static Socket ConnectDirect(string host, int port, NetworkFamilyHint family)
		{
			var address = Resolve(host, family);
			var socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				socket.Connect(new IPEndPoint(address, port));
			}
			catch
			{
				socket.Close();
				throw;
			}
			return socket;
		}

		// Connects to host:port, through the proxy when type is not None. remoteResolve lets the proxy resolve the name.
		public static Socket Connect(string host, int port, NetworkFamilyHint family, ProxyType type, string proxyHost, int proxyPort, string proxyUser, string proxyPassword, bool remoteResolve)
		{
			if (type == ProxyType.None || string.IsNullOrEmpty(proxyHost))
				return ConnectDirect(host, port, family);

			var socket = ConnectDirect(proxyHost, proxyPort, NetworkFamilyHint.Default);
			try
			{
				var stream = new NetworkStream(socket, false);
				switch (type)
				{
					case ProxyType.Http:
					case ProxyType.Http10:
					case ProxyType.HttpDigest:
						HttpConnect(stream, host, port, proxyUser, proxyPassword, type == ProxyType.Http10 ? "1.0" : "1.1");
						break;
					case ProxyType.Socks4:
						Socks4Connect(stream, remoteResolve ? host : Resolve(host, NetworkFamilyHint.IPv4).ToString(), port, proxyUser, false);
						break;
					case ProxyType.Socks4a:
						Socks4Connect(stream, host, port, proxyUser, true);
						break;
					case ProxyType.Socks5:
						Socks5Connect(stream, remoteResolve ? host : Resolve(host, family).ToString(), port, proxyUser, proxyPassword);
						break;
					default:
						throw new NotSupportedException("Proxy type " + type + " is not supported for this connection.");
				}
			}
			catch
			{
				socket.Close();
				throw;
			}
			return socket;
		}

		private static void HttpConnect(Stream stream, string host, int port, string user, string password, string version)
		{
			var request = new StringBuilder();
			request.AppendFormat("CONNECT {0}:{1} HTTP/{2}\r\nHost: {0}:{1}\r\n", host, port, version);
			if (!string.IsNullOrEmpty(user))
			{
				var credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + (password ?? string.Empty)));
				request.AppendFormat("Proxy-Authorization: Basic {0}\r\n", credentials);
			}
			request.Append("\r\n");
			var bytes = Encoding.ASCII.GetBytes(request.ToString());
			stream.Write(bytes, 0, bytes.Length);

			var status = ReadLine(stream);
			string line;
			do
			{
				line = ReadLine(stream);
			} while (!string.IsNullOrEmpty(line));

			var parts = status.Split(' ');
			if (parts.Length < 2)
				throw new IOException("The proxy sent an invalid answer: " + status);
			if (parts[1] == "407")
				throw new ProxyAuthenticationException("The proxy requires authentication: " + status);
			if (parts[1] != "200")
				throw new IOException("The proxy refused the connection: " + status);
		}

		private static void Socks4Connect(Stream stream, string host, int port, string user, bool socks4a)
		{
			IPAddress address;
			bool sendName = !IPAddress.TryParse(host, out address);
			if (sendName && !socks4a)
				address = Resolve(host, NetworkFamilyHint.IPv4);

			var request = new MemoryStream();
			request.WriteByte(4);
			request.WriteByte(1);
			request.WriteByte((byte)(port >> 8));
			request.WriteByte((byte)port);
			if (sendName && socks4a)
				request.Write(new byte[] { 0, 0, 0, 1 }, 0, 4);
			else
				request.Write(address.GetAddressBytes(), 0, 4);
			var userBytes = Encoding.ASCII.GetBytes(user ?? string.Empty);
			request.Write(userBytes, 0, userBytes.Length);
			request.WriteByte(0);
			if (sendName && socks4a)
			{
				var hostBytes = Encoding.ASCII.GetBytes(host);
				request.Write(hostBytes, 0, hostBytes.Length);
				request.WriteByte(0);
			}
			var data = request.ToArray();
			stream.Write(data, 0, data.Length);

			var reply = ReadExactly(stream, 8);
			if (reply[1] != 0x5A)
				throw new IOException("The SOCKS4 proxy refused the connection (code " + reply[1] + ").");
		}

		private static void Socks5Connect(Stream stream, string host, int port, string user, string password)
		{
			bool withPassword = !string.IsNullOrEmpty(user);
			var greeting = withPassword ? new byte[] { 5, 2, 0, 2 } : new byte[] { 5, 1, 0 };
			stream.Write(greeting, 0, greeting.Length);
			var choice = ReadExactly(stream, 2);
			if (choice[1] == 2)
			{
				var userBytes = Encoding.UTF8.GetBytes(user ?? string.Empty);
				var passwordBytes = Encoding.UTF8.GetBytes(password ?? string.Empty);
				var auth = new MemoryStream();
				auth.WriteByte(1);
				auth.WriteByte((byte)userBytes.Length);
				auth.Write(userBytes, 0, userBytes.Length);
				auth.WriteByte((byte)passwordBytes.Length);
				auth.Write(passwordBytes, 0, passwordBytes.Length);
				var data = auth.ToArray();
				stream.Write(data, 0, data.Length);
				var status = ReadExactly(stream, 2);
				if (status[1] != 0)
					throw new ProxyAuthenticationException("The SOCKS5 proxy refused the user name or password.");
			}
			else if (choice[1] != 0)
			{
				throw new ProxyAuthenticationException("The SOCKS5 proxy accepts none of the offered authentication methods.");
			}

			var request = new MemoryStream();
			request.Write(new byte[] { 5, 1, 0 }, 0, 3);
			IPAddress address;
			if (IPAddress.TryParse(host, out address))
			{
				request.WriteByte(address.AddressFamily == AddressFamily.InterNetworkV6 ? (byte)4 : (byte)1);
				var bytes = address.GetAddressBytes();
				request.Write(bytes, 0, bytes.Length);
			}
			else
			{
				var hostBytes = Encoding.ASCII.GetBytes(host);
				request.WriteByte(3);
				request.WriteByte((byte)hostBytes.Length);
				request.Write(hostBytes, 0, hostBytes.Length);
			}
			request.WriteByte((byte)(port >> 8));
			request.WriteByte((byte)port);
			var requestData = request.ToArray();
			stream.Write(requestData, 0, requestData.Length);

			var reply = ReadExactly(stream, 4);
			if (reply[1] != 0)
				throw new IOException("The SOCKS5 proxy refused the connection (code " + reply[1] + ").");
			int length;
			switch (reply[3])
			{
				case 1: length = 4; break;
				case 4: length = 16; break;
				case 3: length = ReadExactly(stream, 1)[0]; break;
				default: throw new IOException("The SOCKS5 proxy sent an invalid answer.");
			}
			ReadExactly(stream, length + 2);
		}

		private static string ReadLine(Stream stream)
		{
			var line = new StringBuilder();
			while (true)
			{
				int b = stream.ReadByte();
				if (b < 0)
					throw new IOException("The proxy closed the connection.");
				if (b == '\n')
					return line.ToString().TrimEnd('\r');
				line.Append((char)b);
			}
		}

		internal static byte[] ReadExactly(Stream stream, int count)
		{
			var buffer = new byte[count];
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0)
					throw new IOException("The connection was closed.");
				read += n;
			}
			return buffer;
		}

		// Copies both ways between two sockets until either side closes.
		public static void Pipe(Socket a, Socket b)
		{
			var first = new System.Threading.Thread(() => CopyOneWay(a, b)) { IsBackground = true };
			first.Start();
			CopyOneWay(b, a);
			first.Join();
			a.Close();
			b.Close();
		}

		private static void CopyOneWay(Socket from, Socket to)
		{
			var buffer = new byte[16384];
			try
			{
				int n;
				while ((n = from.Receive(buffer)) > 0)
					to.Send(buffer, 0, n, SocketFlags.None);
				to.Shutdown(SocketShutdown.Send);
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}
	}
}
