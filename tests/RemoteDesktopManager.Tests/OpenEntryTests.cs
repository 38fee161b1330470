using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	public class OpenEntryTests
	{
		// A web entry opened as the program opens an entry: ConnectionManager.OpenConnection finds its type, creates its
		// connector, and the connector hands the address through NSWorkspace to xdg-open (here a script first on PATH).
		[Fact]
		public void WebEntryOpensItsAddressThroughXdgOpen()
		{
			ProgramServices.Register();
			var dir = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			var output = Path.Combine(dir, "opened");
			var script = Path.Combine(dir, "xdg-open");
			File.WriteAllText(script, "#!/bin/sh\nprintf '%s' \"$1\" > \"" + output + ".part\" && mv \"" + output + ".part\" \"" + output + "\"\n");
			Process.Start(new ProcessStartInfo("chmod", "+x \"" + script + "\"") { UseShellExecute = false }).WaitForExit();
			var path = Environment.GetEnvironmentVariable("PATH");
			Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
			try
			{
				var entry = new Connection { ID = Guid.NewGuid(), Name = "intranet", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://intranet.example/start?a=1" };

				var result = ConnectionManager.OpenConnection(entry, new OpenConnectionParameter(OpenConnectionMode.Normal));

				Assert.NotNull(result);

				for (var i = 0; i < 100 && !File.Exists(output); i++)
				{
					Thread.Sleep(100);
				}
				Assert.Equal("https://intranet.example/start?a=1", File.ReadAllText(output));
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
				Directory.Delete(dir, true);
			}
		}
	}
}
