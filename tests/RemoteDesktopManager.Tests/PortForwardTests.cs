using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	// An SSH port forward entry opened as the program opens it, on the sshd that .ci/run starts on loopback (see SshTerminalTests).
	public class PortForwardTests
	{
		static string Setting(string name, string value) => Environment.GetEnvironmentVariable("RDM_TEST_SSH_" + name) ?? value;

		static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		[Fact]
		public void PortForwardEntryForwardsALocalPort()
		{
			// The destination, reached from the server: it answers a known line.
			var destination = new TcpListener(IPAddress.Loopback, 0);
			destination.Start();
			var answer = "rdm-forwarded-" + Guid.NewGuid().ToString("N");
			var served = Task.Run(() =>
			{
				using (var client = destination.AcceptTcpClient())
				using (var writer = new StreamWriter(client.GetStream()))
					writer.WriteLine(answer);
			});
			var localPort = FreePort();
			// The server is new to the program: the user resumes on its key.
			EventHandler<ModalEventArgs> resume = (sender, e) =>
				e.Window?.ContentView?.Subviews.OfType<NSButton>().FirstOrDefault(b => b.Title == UIResources.butResume)?.PerformClick(null);
			NSApplication.ModalShown += resume;
			try
			{
				ProgramServices.RunAsUser(() =>
				{
					var entry = new Connection { ID = Guid.NewGuid(), Name = "forward01", ConnectionType = ConnectionType.SSHPortForward };
					entry.Terminal.Host = Setting("HOST", "127.0.0.1");
					entry.Terminal.HostPort = int.Parse(Setting("PORT", "2322"));
					entry.Terminal.Username = Setting("USER", "rdmtest");
					entry.Terminal.Password = Setting("PASSWORD", "rdm-Test-42");
					entry.Terminal.PortForwards = new[]
					{
						new PortForward { Mode = PortForwardMode.Local, Source = "127.0.0.1", SourcePort = localPort, Destination = "127.0.0.1", DestinationPort = ((IPEndPoint)destination.LocalEndpoint).Port },
					};

					EmbeddedConnectionResult result = null;
					MainThreadQueue.Invoke(() => result = (EmbeddedConnectionResult)ConnectionManager.OpenConnection(entry, new OpenConnectionParameter(OpenConnectionMode.Embedded)));
					var view = (EmbeddedPortForwardViewController)EmbeddedViewManager.GetEmbeddedView(result);
					Assert.True(SftpTests.WaitFor(() => view.Terminal.IsConnected), view.Terminal.TerminalControl.Text);

					using (var client = new TcpClient("127.0.0.1", localPort))
					using (var reader = new StreamReader(client.GetStream()))
					{
						client.ReceiveTimeout = 30000;
						Assert.Equal(answer, reader.ReadLine());
					}
					Assert.True(served.Wait(TimeSpan.FromSeconds(30)));
					MainThreadQueue.Invoke(() => EmbeddedViewManager.Close(result.EmbeddedContainer));
				});
			}
			finally
			{
				NSApplication.ModalShown -= resume;
				destination.Stop();
			}
		}
	}
}
