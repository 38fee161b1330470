using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>The communicator of the running instance, as the add-ons see it.</summary>
	public interface IRemoteDesktopManagerProxy
	{
		bool IsStarted { get; }
	}
}

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class RemoteDesktopManagerProxy : IRemoteDesktopManagerProxy
	{
		private static TcpListener listener;
		private static Thread thread;

		bool IRemoteDesktopManagerProxy.IsStarted
		{
			get { return IsStarted; }
		}

		public static bool IsStarted
		{
			get { return listener != null; }
		}

		internal static string PortFileName
		{
			get { return Path.Combine(FileManager.LocalApplicationDirectory, "Communicator.port"); }
		}

		public static void Start()
		{
			if (IsStarted)
				return;

			try
			{
				var server = new TcpListener(IPAddress.Loopback, 0);
				server.Start();
				listener = server;
				File.WriteAllText(PortFileName, ((IPEndPoint)server.LocalEndpoint).Port.ToString(CultureInfo.InvariantCulture));

				thread = new Thread(Listen) { IsBackground = true, Name = "RemoteDesktopManagerProxy" };
				thread.Start(server);
			}
			catch (Exception ex)
			{
				LogManager.LogDebug(ex);
				Stop();
			}
		}

		public static void Stop()
		{
			var server = listener;
			listener = null;
			if (server == null)
				return;

			try
			{
				server.Stop();
				File.Delete(PortFileName);
			}
			catch (Exception ex)
			{
				LogManager.LogDebug(ex);
			}
		}

		// Each connection brings the arguments of another start, one per line; they are run as this instance's own.
		private static void Listen(object state)
		{
			var server = (TcpListener)state;
			while (listener == server)
			{
				try
				{
					using (var client = server.AcceptTcpClient())
					using (var reader = new StreamReader(client.GetStream(), Encoding.UTF8))
					{
						var text = reader.ReadToEnd();
						var args = text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
						ThreadManager.Invoke(() => Receive(args), true);
					}
				}
				catch (SocketException)
				{
				}
				catch (ObjectDisposedException)
				{
				}
				catch (Exception ex)
				{
					LogManager.LogDebug(ex);
				}
			}
		}

		private static void Receive(string[] args)
		{
			ConsoleManager.ProcessArguments(args);
			if (ConnectionManager.IsReadyOrOffline)
				AutoOpenManager.Process();
		}
	}

	public static class RemoteDesktopManagerCommunicator
	{
		// Hands the arguments on to the running instance; fails when none listens.
		public static void Open(string[] args)
		{
			var port = int.Parse(File.ReadAllText(RemoteDesktopManagerProxy.PortFileName).Trim(), CultureInfo.InvariantCulture);

			using (var client = new TcpClient())
			{
				client.Connect(IPAddress.Loopback, port);
				using (var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)))
				{
					foreach (var arg in args ?? new string[0])
						writer.Write(arg.Replace("\n", " ") + "\n");
				}
			}
		}
	}
}
