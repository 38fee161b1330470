using System;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;
using Res = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	public class TemplatePlayListAddOnTests : ProgramStateTest
	{
		static T Shown<T>(ModalEventArgs e) where T : class =>
			e.Window == null ? null : Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<T>().FirstOrDefault();

		// Save as template chosen on web01: the user names the template in the editor and presses OK. The application menu's
		// Default settings > Templates lists it by that name, Add from template offers it, and choosing it (a new entry, not a
		// sub-entry of web01, named in its editor) adds an entry with web01's host.
		[Fact]
		public void ASavedTemplateIsOfferedAndAddsAnEntryLikeIt()
		{
			var web = new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.RDPConfigured, Host = "web01.example" };
			ProgramServices.SelectNewSQLiteSource(web);
			OptionManager.LoadOptions(); // the start loads the options, and checks the (free) licence the menus wait for
			InitializeMainWindow();
			App.RefreshView();
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(DataSourceManager.DataSource.GetConnections()) };
			var name = "Web servers";
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (Shown<NewItemTypeSelectionViewController>(e) != null)
					Press(e, Res.butNewEntry); // not as a sub-entry of web01
				else
				{
					Shown<ConnectionHostViewController>(e).ConnectionViewController.ConnectionModel.Name = name;
					Press(e, Res.butOk);
				}
			};

			WhileUserAnswers(user, () => menu.MnuSaveAsTemplate.PerformAction(menu.MnuSaveAsTemplate));
			name = "web02";
			string[] listed = null;
			var templates = (global::Client.ToolStripMenuItem)App.MainMenuManager.MnuTemplates;
			WhileUserAnswers((sender, e) => listed = Shown<TemplateOptionsViewController>(e).Templates.RowsReadOnly.Select(r => r["Name"].ToString()).ToArray(), () => templates.PerformAction(templates));
			Assert.Contains("Web servers", listed);
			var shown = menu.MnuAddFromTemplate.Submenu;
			shown.Update();
			var offered = (global::Client.ToolStripMenuItem)shown.Items.Single(i => i.Title == "Web servers");
			WhileUserAnswers(user, () => offered.PerformAction(offered));

			var added = DataSourceManager.DataSource.GetConnections().Where(c => !c.IsTemplate && c.ID != web.ID);
			Assert.Equal("web01.example", Assert.Single(added).Host);
		}

		// Templates chosen: Edit with no template selected does nothing; Add (an RDP template named in its editor) lists it;
		// selected in the table, Edit renames it, Export saves it to a file and Delete (answered Yes) removes it; Import
		// brings it in from that file again, named in its editor.
		[Fact]
		public void TemplatesAddsEditsExportsDeletesAndImportsTemplates()
		{
			ProgramServices.SelectNewSQLiteSource();
			OptionManager.LoadOptions();
			InitializeMainWindow();
			var name = "Web";
			string renamed = null;
			string[] left = null, imported = null;
			var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".rdm");
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (e.Panel != null || e.Alert != null)
				{
					if (e.Panel != null)
						e.Panel.Url = Foundation.NSUrl.FromFilename(file);
					else
						e.Result = 1000 + Array.FindIndex(e.Alert.Buttons, b => b.Title == Res.butYes);
					return;
				}
				var views = Descendants(e.Window.ContentView).ToList();
				if (Shown<AddConnectionViewController>(e) is AddConnectionViewController chooser)
				{
					chooser.TypeList.SelectItemWithTitle("Microsoft Remote Desktop (RDP)");
					Press(e, Res.butOk);
					return;
				}
				if (Shown<TemplateOptionsViewController>(e) == null)
				{
					Type(e.Window.ContentView, name == "Web" ? Res.lblName : Res.lblTemplateName, name); // the new one is named as an entry
					Press(e, Res.butOk);
					return;
				}
				var table = views.OfType<NSTableView>().Single();
				Action<string> click = tip => views.OfType<NSButton>().First(b => b.ToolTip == tip && !b.Hidden).PerformClick(null);
				Func<string[]> rows = () => Enumerable.Range(0, (int)table.RowCount).Select(r => ((NSTableCellView)table.GetView(0, r, false)).TextField.StringValue).ToArray();
				click(Res.lblEditTemplate);
				click(Res.lblAddTemplate);
				table.SelectRow(Array.IndexOf(rows(), "Web"), false);
				name = "Web2";
				click(Res.lblEditTemplate);
				renamed = string.Join(",", rows());
				table.SelectRow(Array.IndexOf(rows(), "Web2"), false);
				click(Res.lblExportTemplate);
				click(Res.lblDeleteTemplate);
				left = rows();
				name = "Imported";
				click(Res.lblImportTemplate);
				imported = rows();
			};
			var templates = (global::Client.ToolStripMenuItem)App.MainMenuManager.MnuTemplates;
			WhileUserAnswers(user, () => templates.PerformAction(templates));

			Assert.Equal("Web2", renamed);
			Assert.Empty(left);
			Assert.Equal(new[] { "Imported" }, imported);
		}

		// web01 and web02 of the folder Web (or at the top level, or web02 in Servers) selected in the navigation, Edit > Save
		// as template group: OK stays disabled while the name is empty; the user types the name and presses OK. Read again
		// from the data source (as at a restart), the group still holds both; Add from template > Web farm asks the folder
		// (the user types Farm A) and adds both there (in the folder selected), web02 in Servers under it.
		[Theory]
		[InlineData("Web", "Web", @"Web\Farm A", @"Web\Farm A")]
		[InlineData(null, null, "Farm A", "Farm A")]
		[InlineData(null, "Servers", "Farm A", @"Farm A\Servers")]
		public void ATemplateGroupKeepsItsEntriesAndAddsThemInTheFolderAsked(string folder, string second, string added, string secondAdded)
		{
			ProgramServices.SelectNewSQLiteSource(new[] { "web01", "web02" }.Select(n => new Connection { ID = Guid.NewGuid(), Name = n, Group = n == "web01" ? folder : second, ConnectionType = ConnectionType.RDPConfigured }).ToArray());
			OptionManager.LoadOptions();
			InitializeMainWindow();
			App.RefreshView();
			NavigationTests.Outline.SelectRow(Array.IndexOf(NavigationTests.Rows(), "web01"), false);
			NavigationTests.Outline.SelectRow(Array.IndexOf(NavigationTests.Rows(), "web02"), true);
			var menu = App.MainMenuManager.EditMenuManager;
			bool? enabled = null;
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				var ok = Descendants(e.Window.ContentView).OfType<NSButton>().First(b => b.Title == Res.butOk);
				enabled = enabled ?? ok.Enabled;
				Type(e.Window.ContentView, enabled == false ? Res.lblTemplateName : Res.gbFolder, enabled == false ? "Web farm" : "Farm A");
				ok.PerformClick(null);
			};

			WhileUserAnswers(user, () => menu.MnuSaveAsTemplate.PerformAction(menu.MnuSaveAsTemplate));
			((global::Client.ToolStripMenuItem)App.MainMenuManager.MnuRefresh).PerformAction(null);
			enabled = true;
			var shown = menu.MnuAddFromTemplate.Submenu;
			shown.Update();
			var offered = (global::Client.ToolStripMenuItem)shown.Items.Single(i => i.Title == "Web farm");
			WhileUserAnswers(user, () => offered.PerformAction(offered));

			Assert.Equal(new[] { "web01 " + added, "web02 " + secondAdded }, DataSourceManager.DataSource.GetConnections().Where(c => !c.IsTemplate && (c.Group ?? "").Contains("Farm A")).Select(c => c.Name + " " + c.Group).OrderBy(n => n));
		}

		// Edit > Play list > Create play list on web01 of four entries, three in two folders and web02 beside them, kept Local (or Shared) and started with the
		// selected entries: the user names the list, ticks the entries' boxes in its editor and acts in it; the list saved.
		static void CreatePlayList(string location, Action<ModalEventArgs, Func<string, NSButton>> edit)
		{
			ProgramServices.SelectNewSQLiteSource(new[] { "web01", "web02", "db01", "db02" }.Select(n => new Connection { ID = Guid.NewGuid(), Name = n, Group = n == "web02" ? null : n.Substring(0, 2), ConnectionType = ConnectionType.RDPConfigured }).ToArray());
			OptionManager.LoadOptions();
			InitializeMainWindow();
			App.RefreshView();
			NavigationTests.Outline.SelectRow(Array.IndexOf(NavigationTests.Rows(), "web01"), false);
			Told = null;
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (e.Alert != null)
					Told = e.Alert.MessageText;
				else if (Shown<PlayListSaveLocationViewController>(e) != null)
					Press(e, location);
				else if (Shown<PlayListDefaultSelectionViewController>(e) != null)
					Press(e, Res.rdbPlayListSelectedEntries);
				else if (Shown<ConnectionHostViewController>(e) is ConnectionHostViewController editor)
				{
					editor.ConnectionViewController.ConnectionModel.Name = "Morning";
					Press(e, Res.butOk);
				}
				else if (Shown<PlayListEditorViewController>(e) != null)
				{
					Type(e.Window.ContentView, Res.lblName, "Morning");
					Press(e, Res.butExpandAll);
					var tree = Descendants(e.Window.ContentView).OfType<NSOutlineView>().Single();
					edit(e, name => Descendants(tree.GetView(0, Enumerable.Range(0, (int)tree.RowCount).Single(r => ((global::Client.TreeListNode)((NSTreeNode)tree.ItemAtRow(r)).RepresentedObject).Text == name), false)).OfType<NSButton>().Single());
					Press(e, Res.butOk);
				}
			};
			var menu = App.MainMenuManager.EditMenuManager.MnuCreatePlayList;
			WhileUserAnswers(user, () => menu.PerformAction(menu));
		}

		static string Told;

		static string[] Names(ConnectionPlayList list) => list.ConnectionIDs.Select(id => DataSourceManager.DataSource.GetConnections().Single(c => c.ID == id).Name).ToArray();

		// OK with web01 unticked (no entry ticked) gives the message; Select all, then db01 and web02 unticked: the Local list
		// holds db02 and web01.
		[Fact]
		public void APlayListHoldsTheEntriesTickedInItsEditor()
		{
			CreatePlayList(Res.lblLocal, (e, box) =>
			{
				box("web01").PerformClick(null);
				Press(e, Res.butOk);
				Press(e, Res.butSelectAll);
				box("db01").PerformClick(null);
				box("web02").PerformClick(null);
			});

			Assert.Equal(Daldevel.RemoteDesktopManager.Properties.MsgResources.NoSessionSelected, Told);
			Assert.Equal(new[] { "db02", "web01" }, Names(PlayListManager.GetPlayList("Morning")));
		}

		// db01 and db02 ticked beside web01, Order: the list shows them as the tree does (db01, db02, web01); the user selects
		// web01 and presses Up twice, then Down: the Shared list saved (an entry of the data source) holds db01, web01, db02.
		[Fact]
		public void ThePlayListsOrderIsTheOneSetInItsOrderDialog()
		{
			EventHandler<ModalEventArgs> order = (sender, e) =>
			{
				Descendants(e.Window.ContentView).OfType<NSTableView>().Single().SelectRow(2, false);
				Press(e, Res.butUp);
				Press(e, Res.butUp);
				Press(e, Res.butDown);
				Press(e, Res.butOk);
			};
			CreatePlayList(Res.lblShared, (e, box) =>
			{
				box("db01").PerformClick(null);
				box("db02").PerformClick(null);
				WhileUserAnswers(order, () => Press(e, Res.butOrder));
			});

			var saved = DataSourceManager.DataSource.GetConnections().Single(c => c.ConnectionType == ConnectionType.PlayList);
			Assert.Equal(new[] { "db01", "web01", "db02" }, Names(saved.PlayList.ConnectionPlayList));
		}

		// A play list of two web entries is saved; the user chooses View > Play list, picks it and chooses Start: its
		// entries open (the web entries hand their addresses to xdg-open).
		[Fact]
		public void APlayListStartedFromTheViewMenuOpensItsEntries()
		{
			var sites = new[] { "https://intranet.example/", "https://wiki.example/" }.Select(url => new Connection { ID = Guid.NewGuid(), Name = url, ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = url }).ToArray();
			var source = ProgramServices.SelectNewSQLiteSource(sites);
			OptionManager.LoadOptions();
			InitializeMainWindow();
			App.RefreshView();
			PlayListManager.SavePlayList(new ConnectionPlayList("Morning", sites.Select(c => new ConnectionPlayListItem(source.ID, c.ID, null)).ToArray()));
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				Descendants(e.Window.ContentView).OfType<NSPopUpButton>().Single().SelectItemWithTitle("Morning");
				Press(e, Res.butStart);
			};

			var menu = App.MainMenuManager.MnuViewPlayList;
			var opened = BusinessJobTests.OpenedThroughXdgOpen(2, () => WhileUserAnswers(user, () => menu.PerformAction(menu)));

			Assert.Equal(new[] { "https://intranet.example/", "https://wiki.example/" }, opened.OrderBy(u => u));
		}

		// Tools > Extensions manager: its dialog lists the add-ons the program loaded at its start (integrated entry, VPN
		// and import types).
		[Fact]
		public void TheExtensionsManagerListsTheLoadedAddOns()
		{
			ProgramServices.SelectNewSQLiteSource();
			OptionManager.LoadOptions();
			InitializeMainWindow();
			App.RefreshView();
			string[] listed = null;
			EventHandler<ModalEventArgs> user = (sender, e) => listed = Descendants(e.Window.ContentView).OfType<NSTextField>().Select(f => f.StringValue).ToArray();

			var menu = (global::Client.ToolStripMenuItem)App.MainMenuManager.MnuExtensionsManager;
			WhileUserAnswers(user, () => menu.PerformAction(menu));

			Assert.Subset(listed.ToHashSet(), new[] { "Text (Session)", "PDF (Session)", "NoMachine (Session)", "OpenVPN (VPN)" }.ToHashSet());
		}
	}
}
