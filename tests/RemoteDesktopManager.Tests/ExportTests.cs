using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	public class ExportTests
	{
		[Fact]
		public void HtmlExportListsTheEntries()
		{
			ProgramServices.Register();
			var entries = new List<Connection>
			{
				new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.RDPConfigured, Host = "web01.example" },
				new Connection { ID = Guid.NewGuid(), Name = "db01", ConnectionType = ConnectionType.SSHShell, Host = "db01.example" },
				new Connection { ID = Guid.NewGuid(), Name = "intranet", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://intranet.example/app" },
			};

			var html = HtmlExportManager.Export(entries, "Servers", new HtmlExportParameters());

			Assert.Contains("Servers", html);
			Assert.Contains("web01.example", html);
			Assert.Contains("db01.example", html);
			// a row keeps the characters a path may hold
			Assert.Contains("\"divReportRowData\">TypeWeb Browser (http/https)</div>", html);
			Assert.Contains("\"divReportRowData\">URLhttps://intranet.example/app</div>", html);
		}
	}
}
