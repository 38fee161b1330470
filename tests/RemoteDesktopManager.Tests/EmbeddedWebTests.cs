using System;
using System.Runtime.ExceptionServices;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	// Entries whose connector shows a web page (or a report, an HTML document) in a tab of the main window, opened
	// from the entry menu (OpenFromMenu).
	public class EmbeddedWebTests : ProgramStateTest
	{
		// Opens the entry from the entry menu on the program's main-thread queue; hands the view put in the selected
		// tab of the main window to `check`, then closes the tab.
		static void OpenInTab(Connection entry, Action<BaseEmbeddedViewController> check)
		{
			entry.ID = Guid.NewGuid();
			entry.OpenEmbedded = true;
			ProgramServices.Register();
			ExceptionDispatchInfo error = null;
			MainThreadQueue.BeginInvoke(() =>
			{
				try
				{
					OpenFromMenu.Open(entry);
					var controller = (BaseEmbeddedViewController)EmbeddedViewManager.GetEmbeddedView(entry);
					var tab = MainForm.Instance.TabView.Selected;
					Assert.Equal(new object[] { entry.Name, controller.View }, new object[] { tab.Label, tab.View });
					check(controller);
					EmbeddedViewManager.Close(controller.EmbeddedContainer);
					Assert.DoesNotContain(tab, MainForm.Instance.TabView.Items);
				}
				catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
				finally { MainThreadQueue.Stop(); }
			});
			MainThreadQueue.Run();
			error?.Throw();
		}

		// A web entry set to open embedded: its page loads the entry's address in a tab.
		[Fact]
		public void WebEntryLoadsItsAddressInATab()
		{
			OpenInTab(new Connection { Name = "intranet", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://intranet.example/start?a=1" }, view =>
				Assert.Equal("https://intranet.example/start?a=1", Assert.IsType<EmbeddedWebBrowserPagerViewController>(view).WebBrowser.MainFrameUrl));
		}
	}
}
