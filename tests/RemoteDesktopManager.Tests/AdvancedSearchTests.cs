using System;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;
using UIResources = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// View > Advanced search: the user picks the field and expression of each criterion, types its value and searches.
	public class AdvancedSearchTests : ProgramStateTest
	{
		// View > Advanced search chosen on a data source of those entries: the window's buttons pressed by title, a title picked
		// in the last popup that holds it, and a search of the last value field set to Contains the value (the names found).
		static Func<string, string[]> Open(Connection[] entries, out NSWindow window, out Action<string> press, out Action<string> pick)
		{
			SelectNewSQLiteSource(entries);
			OptionManager.LoadOptions();
			InitializeMainWindow();
			App.RefreshView();
			App.FrmMain.SetControlStates(); // the menu's states, worked out again as the user opens it
			var item = (global::Client.ToolStripMenuItem)App.FrmMain.MainMenuManager.MnuAdvancedSearch;
			item.PerformAction(item);
			var shown = window = NSApplication.SharedApplication.Windows.Last(w => w.WindowController is AdvancedSearchWindowController);
			var pressed = press = title => Descendants(shown.ContentView).OfType<NSButton>().First(b => b.Title == title).PerformClick(null);
			var picked = pick = title => Descendants(shown.ContentView).OfType<NSPopUpButton>().Last(p => p.IndexOfItem(title) >= 0).SelectItemWithTitle(title);
			return value =>
			{
				picked("Contains");
				Descendants(shown.ContentView).OfType<NSTextField>().Last(f => f.PlaceholderString == UIResources.lbl_VALUE).StringValue = value;
				pressed(UIResources.butSearch);
				var list = Descendants(shown.ContentView).OfType<NSOutlineView>().Single();
				return Enumerable.Range(0, (int)list.RowCount).Select(r => ((list.ItemAtRow(r) as NSTreeNode)?.RepresentedObject as global::Client.ITagNode)?.Tag).OfType<Connection>().Select(c => c.Name).ToArray();
			};
		}

		// The window's name criterion, set to contain "web", finds web01 and web02 (Remove keeps that only criterion); an
		// ID criterion added, its value typed with spaces around the ID of web02, leaves web02; that one removed, an entry
		// type criterion set to SSHShell leaves web01, the SSH shell.
		[Fact]
		public void CriteriaTypedInTheWindowFindTheMatchingEntries()
		{
			var entries = new[] { "web01", "web02", "db01" }.Select(n => new Connection { ID = Guid.NewGuid(), Name = n, ConnectionType = n == "web01" ? ConnectionType.SSHShell : ConnectionType.RDPConfigured }).ToArray();
			var search = Open(entries, out var window, out var press, out var pick);

			press(UIResources.butRemove);
			Assert.Equal(new[] { "web01", "web02" }, search("web"));
			press(UIResources.butAdd);
			pick("Id");
			Assert.Equal(new[] { "web02" }, search(" " + entries[1].ID + " "));
			press(UIResources.butRemove);
			press(UIResources.butAdd);
			pick("Connection type");
			pick("SSHShell");
			Assert.Equal(new[] { "web01" }, search("web"));
			window.PerformClose(null);
		}

		// The Host criterion of two SSH shell entries: its list holds their hosts, and Contains ".example" finds both.
		[Fact]
		public void HostCriterionFindsSshEntriesByTheirHosts()
		{
			var entries = new[] { "app01", "app02" }.Select(n => new Connection { ID = Guid.NewGuid(), Name = n, ConnectionType = ConnectionType.SSHShell, Terminal = { Host = n + ".example" } }).ToArray();
			var search = Open(entries, out var window, out _, out var pick);
			pick("Host");

			Assert.Equal(new[] { "app01.example", "app02.example" }, Descendants(window.ContentView).OfType<NSComboBox>().Single().Values.Select(v => v.ToString()));
			Assert.Equal(new[] { "app01", "app02" }, search(".example"));
			window.PerformClose(null);
		}
	}
}
