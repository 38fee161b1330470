using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using WebKit;
using Xunit;
using MsgResources = Daldevel.RemoteDesktopManager.Properties.MsgResources;
using UIResources = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// Entries whose connector shows a web page (or a report, an HTML document) in a tab of the main window, opened
	// from the entry menu (OpenFromMenu).
	public class EmbeddedWebTests : ProgramStateTest
	{
		// Opens the entry from the entry menu while the program's main-thread queue runs, as a user would; hands the view
		// put in the selected tab of the main window to `check` (out of the main thread, so it may wait for it), then
		// closes the tab.
		static void OpenInTab(Connection entry, Action<BaseEmbeddedViewController> check)
		{
			entry.ID = Guid.NewGuid();
			entry.OpenEmbedded = true;
			ProgramServices.RunAsUser(() =>
			{
				BaseEmbeddedViewController controller = null;
				AppKit.NSTabViewItem tab = null;
				MainThreadQueue.Invoke(() =>
				{
					OpenFromMenu.Open(entry);
					controller = (BaseEmbeddedViewController)EmbeddedViewManager.GetEmbeddedView(entry);
					tab = MainForm.Instance.TabView.Selected;
				});
				Assert.Equal(new object[] { entry.Name, controller.View }, new object[] { tab.Label, tab.View });
				check(controller);
				MainThreadQueue.Invoke(() => EmbeddedViewManager.Close(controller.EmbeddedContainer));
				Assert.DoesNotContain(tab, MainForm.Instance.TabView.Items);
			});
		}

		// The HTML the web view of the view loaded last, once it has one (30 s at most).
		static string ShownHtml(BaseEmbeddedViewController view)
		{
			var web = ProgramServices.Descendants(view.View).OfType<WebView>().First();
			for (var end = DateTime.UtcNow.AddSeconds(30); web.MainFrame.Html == null && DateTime.UtcNow < end; Thread.Sleep(100)) { }
			return web.MainFrame.Html;
		}

		// A web entry set to open embedded: its page loads the entry's address in a tab, its user name and password in
		// the place of their variables, as opened in the browser. While the tab is open, the entry is opened, embedded
		// (the tab menu's Reconnect is enabled); once the tab is closed, it is no more.
		[Fact]
		public void WebEntryLoadsItsAddressInATab()
		{
			var entry = new Connection { Name = "intranet", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://intranet.example/start?u=$USERNAME$&p=$PASSWORD$", HostUserName = "ann", HostPassword = "a&b" };
			OpenInTab(entry, view =>
			{
				Assert.Equal("https://intranet.example/start?u=ann&p=a%26b", Assert.IsType<EmbeddedWebBrowserPagerViewController>(view).WebBrowser.MainFrameUrl);
				MainThreadQueue.Invoke(() =>
				{
					var tabMenu = ((global::RemoteDesktopManager.MainWindowController)MainForm.Instance).EmbeddedMenuManager;
					tabMenu.SetControlStates();
					Assert.Equal(new[] { true, true, true }, new[] { OpenedConnectionManager.IsOpened(entry), OpenedConnectionManager.IsOpenedEmbedded(entry), tabMenu.MnuReconnect.Enabled });
				});
			});
			Assert.False(OpenedConnectionManager.IsOpened(entry));
		}

		// The web consoles (LogMeIn, Citrix Web, HP iLO, Splunk, Dell iDRAC): each loads the address of its own settings
		// in a tab.
		[Fact]
		public void WebConsoleEntriesLoadTheirAddressInATab()
		{
			foreach (var (entry, type, url) in new[]
			{
				(new Connection { Name = "logmein", ConnectionType = ConnectionType.LogMeIn, LogMeIn = new LogMeInConnection { Url = "https://logmein.example/" } }, typeof(EmbeddedLogMeInViewController), "https://logmein.example/"),
				(new Connection { Name = "citrix", ConnectionType = ConnectionType.CitrixWeb, Citrix = new CitrixConnection { Url = "https://citrix.example/" } }, typeof(EmbeddedCitrixWebViewController), "https://citrix.example/"),
				(new Connection { Name = "ilo", ConnectionType = ConnectionType.ILO, ILO = new ILOConnection { Url = "https://ilo.example/" } }, typeof(EmbeddedILOWebViewController), "https://ilo.example/"),
				(new Connection { Name = "splunk", ConnectionType = ConnectionType.Splunk, Url = "https://splunk.example/" }, typeof(EmbeddedSplunkViewController), "https://splunk.example/"),
				(new Connection { Name = "idrac", ConnectionType = ConnectionType.IDrac, IDrac = new IDracConnection { Url = "https://idrac.example/" } }, typeof(EmbeddedIDracWebViewController), "https://idrac.example/"),
			})
				OpenInTab(entry, view => Assert.Equal(new object[] { type, url }, new object[] { view.GetType(), ((EmbeddedWebBrowserPagerViewController)view).WebBrowser.MainFrameUrl }));
		}

		// An Intel AMT entry with only a host: its console loads the AMT web server of the host (port 16992).
		[Fact]
		public void IntelAmtEntryLoadsTheWebServerOfItsHost()
		{
			OpenInTab(new Connection { Name = "amt01", ConnectionType = ConnectionType.IntelAMT, Host = "amt01.example" }, view =>
				Assert.Equal("http://amt01.example:16992/", Assert.IsType<EmbeddedIntelAMTViewController>(view).WebBrowser.MainFrameUrl));
		}

		// iDRAC, iLO and LogMeIn entries not opened embedded: their connector hands the address of their settings to
		// the web browser (xdg-open).
		[Fact]
		public void ExternalWebConsoleEntriesHandTheirAddressToTheBrowser()
		{
			var entries = new[]
			{
				new Connection { ID = Guid.NewGuid(), Name = "idrac02", ConnectionType = ConnectionType.IDrac, IDrac = new IDracConnection { Url = "https://idrac02.example/" } },
				new Connection { ID = Guid.NewGuid(), Name = "ilo02", ConnectionType = ConnectionType.ILO, ILO = new ILOConnection { Url = "https://ilo02.example/" } },
				new Connection { ID = Guid.NewGuid(), Name = "logmein02", ConnectionType = ConnectionType.LogMeIn, LogMeIn = new LogMeInConnection { Url = "https://logmein02.example/" } },
			};
			var launched = entries.Select(e => OpenFromMenu.Launched(() => OpenFromMenu.Open(e), "xdg-open"));

			Assert.Equal(new[] { "xdg-open\nhttps://idrac02.example/\n", "xdg-open\nhttps://ilo02.example/\n", "xdg-open\nhttps://logmein02.example/\n" }, launched);
		}

		// An inventory report entry on a host: the report of the inventory gathered is shown in a tab titled with the host,
		// and its Save button writes it to the file the user names (Save to entry is disabled: the report belongs to no
		// other entry; Compare too, with no two inventories selected). Load inventory shows the sections of the inventory
		// file the user picks in the tree; Refresh, where the user ticks Show products in the options, the one gathered again.
		[Fact]
		public void InventoryReportEntryShowsItsReportInATab()
		{
			var file = System.IO.Path.GetTempFileName();
			var inventory = System.IO.Path.GetTempFileName();
			SerializationManager.SaveObjectToFile(inventory, new InventorySystemInformation { Shares = new[] { new RemoteShare { Name = "public" } } });
			EventHandler<AppKit.ModalEventArgs> user = (sender, e) =>
			{
				if (e.Panel != null)
					e.Panel.Url = NSUrl.FromFilename(e.Panel is AppKit.NSOpenPanel ? inventory : file);
				else if (e.IsSheet) // the options
				{
					ProgramServices.Press(e, UIResources.lblShowProducts);
					ProgramServices.Press(e, UIResources.butOk);
				}
			};
			ProgramServices.WhileUserAnswers(user, () =>
				OpenInTab(new Connection { Name = "inventory", ConnectionType = ConnectionType.InventoryReport, InventoryReport = new InventoryReportConnection { Host = "pc01.example" } }, view =>
				{
					Assert.Contains("pc01.example", ShownHtml(Assert.IsType<EmbeddedInventoryReportViewController>(view)));
					var tree = ProgramServices.Descendants(view.View).OfType<AppKit.NSOutlineView>().Single();
					var sections = new System.Collections.Generic.List<string>();
					MainThreadQueue.Invoke(() =>
					{
						var buttons = ProgramServices.Descendants(view.View).OfType<AppKit.NSButton>().ToList();
						Assert.Contains(ProgramServices.Descendants(view.View).OfType<AppKit.NSTextField>(), f => f.StringValue.Contains("pc01.example"));
						Assert.False(buttons.Single(b => b.Title == UIResources.butSaveToEntry).Enabled || buttons.Single(b => b.Title == UIResources.butCompare).Enabled);
						buttons.Single(b => b.Title == UIResources.butSave).PerformClick(null);
						buttons.Single(b => b.Title == UIResources.butLoadInventory).PerformClick(null);
						sections.Add(((AppKit.NSTreeNode)tree.ItemAtRow(0)).RepresentedObject.ValueForKey((NSString)"Text").ToString());
						buttons.Single(b => b.Title == UIResources.butRefresh).PerformClick(null);
					});
					for (var end = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < end && sections.Count == 1; Thread.Sleep(100))
						MainThreadQueue.Invoke(() => sections.AddRange(tree.RowCount == 0 ? new[] { "" } : new string[0]));
					Assert.Equal(new[] { UIResources.lblShares, "" }, sections);
					Assert.True(view.Connection.InventoryReport.ShowProducts);
				}));

			Assert.Contains("pc01.example", System.IO.File.ReadAllText(file));
		}

		// Tools > Inventory report on an entry: the report of its host, which resolves, shows in a tab titled with the entry;
		// on an entry whose host does not resolve, the user is told.
		[Fact]
		public void InventoryReportOfAnEntryShowsItsHostsReport()
		{
			var entries = new[] { "127.0.0.1", "nohost.invalid" }.Select(h => new Connection { ID = Guid.NewGuid(), Name = "pc " + h, ConnectionType = ConnectionType.RDPConfigured, Host = h }).ToArray();
			ProgramServices.SelectNewSQLiteSource(entries);
			var alerts = new System.Collections.Generic.List<string>();
			ProgramServices.WhileUserAnswers((sender, e) => alerts.Add(e.Alert?.MessageText), () => ProgramServices.RunAsUser(() =>
			{
				Action<Connection> inventory = entry => MainThreadQueue.Invoke(() => new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(entry) }.MnuInventoryReport.PerformAction(null));
				MainThreadQueue.Invoke(() => new global::RemoteDesktopManager.MainWindowController());
				inventory(entries[0]);
				var tab = MainForm.Instance.TabView.Selected;
				var view = ProgramServices.Descendants(tab.View).Prepend(tab.View).Select(v => v.NextResponder).OfType<EmbeddedInventoryReportViewController>().First();
				Assert.Equal(entries[0].Name, tab.Label);
				Assert.Contains("127.0.0.1", ShownHtml(view));
				inventory(entries[1]);
				MainThreadQueue.Invoke(() => EmbeddedViewManager.Close(view.EmbeddedContainer));
			}));

			Assert.Equal(new[] { MsgResources.UnableToResolveHostName }, alerts);
		}

		// An HTML document entry: its document is shown in a tab, whose Edit button opens the entry's editor.
		[Fact]
		public void HtmlDocumentEntryShowsItsDocumentInATab()
		{
			BaseSettingsViewController editor = null;
			ProgramServices.WhileUserAnswers((sender, e) => editor = ProgramServices.Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<BaseSettingsViewController>().FirstOrDefault(),
				() => OpenInTab(new Connection { Name = "page", ConnectionType = ConnectionType.Document, Document = new DocumentConnection { DocumentType = DocumentConnectionType.HtmlEditor, Data = System.Text.Encoding.UTF8.GetBytes("<p>Hello <b>world</b></p>") } }, view =>
				{
					Assert.Contains("<p>Hello <b>world</b></p>", ShownHtml(Assert.IsType<EmbeddedHtmlEditorViewController>(view)));
					MainThreadQueue.Invoke(() => ProgramServices.Descendants(view.View).OfType<AppKit.NSButton>().Single(b => b.Title == UIResources.butEdit).PerformClick(null));
				}));

			Assert.Equal("page", editor?.ConnectionModel.Name);
		}
	}
}
