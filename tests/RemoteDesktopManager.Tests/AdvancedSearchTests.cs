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
		// The entries in a new data source; View > Advanced search chosen: its window.
		static NSWindow OpenSearch(params Connection[] entries)
		{
			SelectNewSQLiteSource(entries);
			OptionManager.LoadOptions();
			InitializeMainWindow();
			App.RefreshView();
			App.FrmMain.SetControlStates(); // the menu's states, worked out again as the user opens it
			var item = (global::Client.ToolStripMenuItem)App.FrmMain.MainMenuManager.MnuAdvancedSearch;
			item.PerformAction(item);
			return NSApplication.SharedApplication.Windows.Last(w => w.WindowController is AdvancedSearchWindowController);
		}

		static void Press(NSWindow window, string title) => Descendants(window.ContentView).OfType<NSButton>().First(b => b.Title == title).PerformClick(null);

		static void Pick(NSWindow window, string title) => Descendants(window.ContentView).OfType<NSPopUpButton>().Last(p => p.IndexOfItem(title) >= 0).SelectItemWithTitle(title);

		// The value typed, Search pressed: the names of the entries listed.
		static string[] Search(NSWindow window, string value)
		{
			if (value != null)
				Descendants(window.ContentView).OfType<NSTextField>().Last(f => f.PlaceholderString == UIResources.lbl_VALUE).StringValue = value;
			Press(window, UIResources.butSearch);
			var list = Descendants(window.ContentView).OfType<NSOutlineView>().Single();
			return Enumerable.Range(0, (int)list.RowCount).Select(r => ((list.ItemAtRow(r) as NSTreeNode)?.RepresentedObject as global::Client.ITagNode)?.Tag).OfType<Connection>().Select(c => c.Name).ToArray();
		}

		// The window's name criterion, set to contain "web", finds web01 and web02 (Remove keeps that only criterion); an
		// ID criterion added, its value typed with spaces around the ID of web02, leaves web02; that one removed, an entry
		// type criterion set to SSHShell leaves web01, the SSH shell.
		[Fact]
		public void CriteriaTypedInTheWindowFindTheMatchingEntries()
		{
			var entries = new[] { "web01", "web02", "db01" }.Select(n => new Connection { ID = Guid.NewGuid(), Name = n, ConnectionType = n == "web01" ? ConnectionType.SSHShell : ConnectionType.RDPConfigured }).ToArray();
			var window = OpenSearch(entries);
			Func<string, string[]> search = value =>
			{
				Pick(window, "Contains");
				return Search(window, value);
			};

			Press(window, UIResources.butRemove);
			Assert.Equal(new[] { "web01", "web02" }, search("web"));
			Press(window, UIResources.butAdd);
			Pick(window, "Id");
			Assert.Equal(new[] { "web02" }, search(" " + entries[1].ID + " "));
			Press(window, UIResources.butRemove);
			Press(window, UIResources.butAdd);
			Pick(window, "Connection type");
			Pick(window, "SSHShell");
			Assert.Equal(new[] { "web01" }, search("web"));
			window.PerformClose(null);
		}

		// The criterion's field set to Password strength: Very weak finds the entry whose password is "abc", Strong the other;
		// Server role HyperV the Hyper-V host; Has custom fields, Custom fields containing "server" and Contact (none to
		// pick) find none, the entries holding neither.
		[Fact]
		public void StrengthRoleCustomFieldsAndContactCriteriaMatchWhatTheEntryHolds()
		{
			var weak = new Connection { ID = Guid.NewGuid(), Name = "weak", ConnectionType = ConnectionType.RDPConfigured, HostPassword = "abc", Description = "server" };
			weak.MetaInformation.ServerRoles = ServerFeatureRole.HyperV;
			var window = OpenSearch(weak, new Connection { ID = Guid.NewGuid(), Name = "strong", ConnectionType = ConnectionType.RDPConfigured, HostPassword = "Tr0ub4dor&3x!" });

			Pick(window, "Password strength");
			Assert.Equal(new[] { "weak" }, Search(window, null));
			Pick(window, "Strong");
			Assert.Equal(new[] { "strong" }, Search(window, null));
			Pick(window, "Server role");
			Pick(window, "HyperV");
			Assert.Equal(new[] { "weak" }, Search(window, null));
			Pick(window, "Has custom fields");
			Assert.Empty(Search(window, null));
			Pick(window, "Custom fields");
			Pick(window, "Contains");
			Assert.Empty(Search(window, "server"));
			Pick(window, "Contact ref");
			Assert.Empty(Search(window, null));
			window.PerformClose(null);
		}

		// The Host criterion of two SSH shell entries: its list holds their hosts, and Contains ".example" finds both.
		[Fact]
		public void HostCriterionFindsSshEntriesByTheirHosts()
		{
			var window = OpenSearch(new[] { "app01", "app02" }.Select(n => new Connection { ID = Guid.NewGuid(), Name = n, ConnectionType = ConnectionType.SSHShell, Terminal = { Host = n + ".example" } }).ToArray());
			Pick(window, "Host");

			Assert.Equal(new[] { "app01.example", "app02.example" }, Descendants(window.ContentView).OfType<NSComboBox>().Single().Values.Select(v => v.ToString()));
			Pick(window, "Contains");
			Assert.Equal(new[] { "app01", "app02" }, Search(window, ".example"));
			window.PerformClose(null);
		}
	}
}
