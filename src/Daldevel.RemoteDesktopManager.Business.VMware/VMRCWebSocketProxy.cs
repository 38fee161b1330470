using System;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace Daldevel.RemoteDesktopManager.Business.VMware
{
	public class VMRCWebSocketProxy : IDisposable
	{
		public delegate void ProxyEventHandler(object sender, ProxyEventArgs e);

		public class ProxyEventArgs : EventArgs
		{
			public ProxyEventArgs(string message)
			{
				Message = message;
			}

			public string Message { get; private set; }
		}

		private const int BufferSize = 64 * 1024;

		private readonly string host;
		private readonly string ticket;
		private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
		private TcpListener listener;
		private TcpClient client;
		private ClientWebSocket webSocket;
		private bool disposed;

		public VMRCWebSocketProxy(string host, string ticket)
		{
			this.host = host;
			this.ticket = ticket;
		}

		/// <summary>The connection to the console ended without being asked to (the host closed it or failed).</summary>
		public event ProxyEventHandler OnUnexpectedClose;

		/// <summary>The local port that the VNC view connects to, once started.</summary>
		public int Port { get; private set; }

		/// <summary>The address of the console: the WebMKS ticket on the host.</summary>
		public Uri Address
		{
			get { return new Uri("wss://" + host + "/ticket/" + ticket); }
		}

		public void Start()
		{
			if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(ticket))
			{
				throw new InvalidOperationException("The console ticket has no host or no ticket.");
			}

			listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start(1);
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;

			Task.Run(RunAsync);
		}

		private async Task RunAsync()
		{
			try
			{
				client = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
				listener.Stop();

				webSocket = new ClientWebSocket();
				webSocket.Options.AddSubProtocol("binary");
				await webSocket.ConnectAsync(Address, cancellation.Token).ConfigureAwait(false);

				var stream = client.GetStream();
				var toServer = PumpToServerAsync(stream);
				var toClient = PumpToClientAsync(stream);
				await Task.WhenAny(toServer, toClient).ConfigureAwait(false);

				if (!disposed)
				{
					RaiseUnexpectedClose(Properties.MsgResources.UnableToConnectToTheHost);
				}
			}
			catch (Exception exception)
			{
				if (!disposed)
				{
					RaiseUnexpectedClose(exception.Message);
				}
			}
		}

		private async Task PumpToServerAsync(NetworkStream stream)
		{
			var buffer = new byte[BufferSize];
			while (!cancellation.IsCancellationRequested)
			{
				var read = await stream.ReadAsync(buffer, 0, buffer.Length, cancellation.Token).ConfigureAwait(false);
				if (read <= 0)
				{
					return;
				}

				await webSocket.SendAsync(new ArraySegment<byte>(buffer, 0, read), WebSocketMessageType.Binary, true, cancellation.Token).ConfigureAwait(false);
			}
		}

		private async Task PumpToClientAsync(NetworkStream stream)
		{
			var buffer = new byte[BufferSize];
			while (!cancellation.IsCancellationRequested)
			{
				var result = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), cancellation.Token).ConfigureAwait(false);
				if (result.MessageType == WebSocketMessageType.Close)
				{
					return;
				}

				await stream.WriteAsync(buffer, 0, result.Count, cancellation.Token).ConfigureAwait(false);
			}
		}

		private void RaiseUnexpectedClose(string message)
		{
			OnUnexpectedClose?.Invoke(this, new ProxyEventArgs(message));
		}

		public void Dispose()
		{
			if (disposed)
			{
				return;
			}

			disposed = true;
			cancellation.Cancel();

			try { listener?.Stop(); } catch (SocketException) { }
			try { webSocket?.Abort(); } catch (Exception) { }
			webSocket?.Dispose();
			client?.Close();
			cancellation.Dispose();
		}
	}
}
