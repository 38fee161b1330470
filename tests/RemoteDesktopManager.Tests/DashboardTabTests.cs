using System;
using System.Linq;
using AppKit;
using global::Client;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using WebKit;
using Xunit;
using static RemoteDesktopManager.Tests.NavigationTests;
using static RemoteDesktopManager.Tests.ProgramServices;
using Res = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// The main window shows the dashboard of the entry the user selects, and its tabs the sessions opened in them.
	public class DashboardTabTests : ProgramStateTest
	{
		// The user clicks the credential admin in the navigation: the main window shows the credential dashboard, whose
		// overview holds the entry's name.
		[Fact]
		public void ClickingAnEntryShowsTheDashboardOfItsKindWithItsName()
		{
			SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "db01", ConnectionType = ConnectionType.RDPConfigured },
				new Connection { ID = Guid.NewGuid(), Name = "admin", ConnectionType = ConnectionType.Credential });
			InitializeMainWindow();
			App.RefreshView();

			Outline.SelectRow(Array.IndexOf(Rows(), "admin"), false);

			var dashboard = Assert.IsType<DashboardCredentialViewController>(App.FrmMain.Dashboard);
			Assert.Contains(dashboard.View, Descendants(App.FrmMain.Window.ContentView));
			Assert.Contains("admin", Descendants(dashboard.View).OfType<WebView>().First().MainFrame.Html);
		}
	}
}
