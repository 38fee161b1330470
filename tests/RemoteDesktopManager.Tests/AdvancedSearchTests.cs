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
		// The window's name criterion, set to contain "web", finds web01 and web02 (Remove keeps that only criterion); an
		// ID criterion added, its value typed with spaces around the ID of web02, leaves web02; that one removed, an entry
		// type criterion set to SSHShell leaves web01, the SSH shell.
		[Fact]
		public void CriteriaTypedInTheWindowFindTheMatchingEntries()
		{
			var entries = new[] { "web01", "web02", "db01" }.Select(n => new Connection { ID = Guid.NewGuid(), Name = n, ConnectionType = n == "web01" ? ConnectionType.SSHShell : ConnectionType.RDPConfigured }).ToArray();
			SelectNewSQLiteSource(entries);
			OptionManager.LoadOptions();
			InitializeMainWindow();
			App.RefreshView();
			App.FrmMain.SetControlStates(); // the menu's states, worked out again as the user opens it
			var item = (global::Client.ToolStripMenuItem)App.FrmMain.MainMenuManager.MnuAdvancedSearch;
			item.PerformAction(item);
			var window = NSApplication.SharedApplication.Windows.Last(w => w.WindowController is AdvancedSearchWindowController);
			Action<string> press = title => Descendants(window.ContentView).OfType<NSButton>().First(b => b.Title == title).PerformClick(null);
			Action<string> pick = title => Descendants(window.ContentView).OfType<NSPopUpButton>().Last(p => p.IndexOfItem(title) >= 0).SelectItemWithTitle(title);
			Func<string, string[]> search = value =>
			{
				pick("Contains");
				Descendants(window.ContentView).OfType<NSTextField>().Last(f => f.PlaceholderString == UIResources.lbl_VALUE).StringValue = value;
				press(UIResources.butSearch);
				var list = Descendants(window.ContentView).OfType<NSOutlineView>().Single();
				return Enumerable.Range(0, (int)list.RowCount).Select(r => ((list.ItemAtRow(r) as NSTreeNode)?.RepresentedObject as global::Client.ITagNode)?.Tag).OfType<Connection>().Select(c => c.Name).ToArray();
			};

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
	}
}
