using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;
using static RemoteDesktopManager.Tests.NavigationTests;
using Res = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// The items of the menu bar that the main menu makes, chosen as the user chooses them.
	public class MenuBarItemTests : ProgramStateTest
	{
		readonly NSMenu menuBar = NSApplication.SharedApplication.MainMenu;

		public override void Dispose()
		{
			NSApplication.SharedApplication.MainMenu = menuBar;
			base.Dispose();
		}

		static Connection Entry(string name, string password = null)
		{
			var entry = new Connection { ID = Guid.NewGuid(), Name = name, ConnectionType = ConnectionType.SSHShell };
			entry.Terminal.Host = name + ".example";
			entry.Terminal.Password = password;
			return entry;
		}

		// The program's start with the entries: options loaded, an empty menu bar, the main window made and loaded.
		static void Start(params Connection[] entries)
		{
			SelectNewSQLiteSource(entries);
			OptionManager.LoadOptions();
			NSApplication.SharedApplication.MainMenu = null;
			InitializeMainWindow();
			App.RefreshView();
		}

		// The menu of the menu bar of that title.
		static NSMenu Menu(string title) => NSApplication.SharedApplication.MainMenu.Items.Single(i => i.Title == title).Submenu;

		// The shown items of the menu, at every depth.
		static IEnumerable<NSMenuItem> Shown(NSMenu menu) =>
			menu.Items.Where(i => !i.Hidden).SelectMany(i => new[] { i }.Concat(i.Submenu == null ? new NSMenuItem[0] : Shown(i.Submenu)));

		static void Choose(NSMenu menu, object item) => menu.PerformActionForItem(menu.IndexOf((NSMenuItem)item));

		static T Shown<T>(ModalEventArgs e) where T : class =>
			Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<T>().FirstOrDefault();

		// The Window menu holds Reset layout, Close current and Close all; the View toggles, My account info (default
		// credentials, private key), Workspaces (new, manage) and the terminal playback are shown in the menus of the menu
		// bar; the View menu holds the opened sessions (local, data source) after Opened sessions (shown for a data source
		// with a log).
		[Fact]
		public void TheMenuBarShowsTheItemsTheMainMenuMakes()
		{
			Start();
			var menus = App.MainMenuManager;
			var shown = NSApplication.SharedApplication.MainMenu.Items.SelectMany(i => Shown(i.Submenu)).ToArray();

			Assert.Equal(new[] { Res.mnuResetLayout, Res.mnuCloseCurrent, Res.mnuCloseAll }, Menu(Res.mnuWindow).Items.Select(i => i.Title));
			Assert.All(new object[]
			{
				menus.MnuToggleNavigation, menus.MnuToggleDashboard, menus.MnuToggleDetails, menus.MnuMyDefaultCredentials, menus.MnuMyDefaultPrivateKey,
				menus.MnuWorkspacesCreate, menus.MnuWorkspacesManage, menus.MnuTrpPlayer
			}, item => Assert.Contains((NSMenuItem)item, shown));
			var view = Menu(Res.mnuView).Items;
			Assert.Equal(new object[] { menus.MnuOpenedConnection, menus.MnuOpenedConnectionLocal, menus.MnuOpenedConnectionGlobal },
				view.Skip(Array.IndexOf(view, (NSMenuItem)menus.MnuOpenedConnection)).Take(3));
		}

		// View > Hide details hides the details and the item then reads Show details, and File > Preferences opened and
		// closed leaves them hidden; with the navigation and the dashboard hidden too, Window > Reset layout shows all three again.
		[Fact]
		public void ToggleDetailsHidesTheDetailsAndResetLayoutShowsEveryPane()
		{
			Start(Entry("web01"));
			var menus = App.MainMenuManager;
			var window = App.FrmMain;

			Choose(Menu(Res.mnuView), menus.MnuToggleDetails);
			Choose(Menu(Res.mnuFile), menus.MnuOptions);
			NSApplication.SharedApplication.Windows.Last(w => w.WindowController is OptionsWindowController).PerformClose(null);
			Assert.True(window.TabView.Hidden && OptionManager.Options.HideDetailsPanel);
			Assert.Equal(Res.mnuShowDetails, menus.MnuToggleDetails.Text);

			Choose(Menu(Res.mnuView), menus.MnuToggleNavigation);
			Choose(Menu(Res.mnuView), menus.MnuToggleDashboard);
			Choose(Menu(Res.mnuWindow), menus.MnuResetLayout);
			Assert.False(window.TabView.Hidden || window.Navigation.View.Hidden || window.Dashboard.View.Hidden);
			Assert.Equal(Res.mnuHideDetails, menus.MnuToggleDetails.Text);
		}

		// View > Filter (the search prompt): the user types "web" in its search field; the navigation lists the entries
		// whose name holds it.
		[Fact]
		public void TheFilterPromptNarrowsTheNavigation()
		{
			Start(Entry("db01"), Entry("web01"), Entry("web02"));
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				var field = Descendants(e.Window.ContentView).OfType<NSSearchField>().Single();
				field.StringValue = "web";
				field.SendAction(field.Action, field.Target);
			};

			WhileUserAnswers(user, () => Choose(Menu(Res.mnuView), App.MainMenuManager.MnuFilterSearch));

			Assert.Equal(new[] { "[]", "web01", "web02" }, Rows());
		}

		// File > Preferences: the user ticks the three boxes of General > Application close, which the options take; then he
		// chooses Application password on the Security page and closes the window: the alert asks him in plain words, and he
		// discards the change.
		[Fact]
		public void PreferencesTakeTheApplicationCloseBoxesAndAskBeforeDiscardingChanges()
		{
			Start();
			Choose(Menu(Res.mnuFile), App.MainMenuManager.MnuOptions);
			var window = NSApplication.SharedApplication.Windows.Last(w => w.WindowController is OptionsWindowController);
			var general = Descendants(window.ContentView).Select(v => v.NextResponder).OfType<PagedPreferencesViewController>().First();
			Descendants(general.View).OfType<NSOutlineView>().First().SelectRow(2, false);
			var page = Descendants(window.ContentView).Select(v => v.NextResponder).OfType<ApplicationCloseGeneralPreferencesViewController>().First();
			var boxes = Descendants(page.View).OfType<NSButton>().ToArray();
			foreach (var box in boxes)
				box.PerformClick(null);
			var options = OptionManager.Options;
			Assert.Equal(new[] { true, false, false }, new[] { options.ConfirmExit, options.CheckOpenedConnectionOnClose, options.CheckCheckedOutConnectionOnClose });
			boxes[0].PerformClick(null); // the next tests quit without being asked

			Descendants(SecurityPage(window).View).OfType<NSButton>().First(b => b.Title == Res.lblApplicationPassword).PerformClick(null);
			NSAlert alert = null;
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				alert = e.Alert;
				e.Result = 1000 + Array.FindIndex(e.Alert.Buttons, b => b.Title == Res.PreferncesDiscardChanges);
			};
			WhileUserAnswers(user, () => window.PerformClose(null));

			Assert.Equal("Do you want to save the changes you made in " + Res.gbSecurity + "?", alert.MessageText);
			Assert.Equal(new[] { "Discard changes", "Cancel", "Save" }, alert.Buttons.Select(b => b.Title));
			Assert.False(window.IsVisible);
		}

		// The page of that title of the preferences' window: the user clicks it in its toolbar (the stand-in draws no
		// toolbar: its item's click is raised).
		static BasePreferencesViewController Page(NSWindow window, string title)
		{
			var toolbar = window.Toolbar;
			var item = toolbar.Delegate.WillInsertItem(toolbar, title, true);
			toolbar.SelectedItemIdentifier = item.Identifier;
			((EventHandler)typeof(NSToolbarItem).GetField("Activated", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(item))(item, EventArgs.Empty);
			return Descendants(window.ContentView).Select(v => v.NextResponder).OfType<BasePreferencesViewController>().First(c => c.Title == title);
		}

		internal static SecurityPreferencesViewController SecurityPage(NSWindow window) => (SecurityPreferencesViewController)Page(window, Res.gbSecurity);

		// File > Preferences: the side bar of General, User interface, Session types and Tools lists the pages of each, and
		// a click on the second shows it.
		[Fact]
		public void PreferencesSideBarsListTheirPagesAndShowTheOneClicked()
		{
			Start();
			Choose(Menu(Res.mnuFile), App.MainMenuManager.MnuOptions);
			var window = NSApplication.SharedApplication.Windows.Last(w => w.WindowController is OptionsWindowController);
			foreach (var title in new[] { Res.gbGeneral, Res.gbUserInterface, Res.gbSessionType, Res.gbTools })
			{
				var paged = Page(window, title);
				var sideBar = Descendants(paged.View).OfType<NSOutlineView>().First();
				var tabs = Descendants(paged.View).OfType<NSTabView>().First();
				var rows = Enumerable.Range(0, (int)sideBar.RowCount).Select(r => ((NSTableCellView)sideBar.GetView(0, r, false)).TextField.StringValue);
				Assert.Equal(tabs.Items.Select(i => ((BasePreferencesViewController)i.View.NextResponder).Title), rows);
				sideBar.SelectRow(1, false);
				Assert.Equal(rows.ElementAt(1), ((BasePreferencesViewController)tabs.Selected.View.NextResponder).Title);
			}
		}

		// File > Preferences > Security: the user ticks Require Google Authenticator and presses Configure; the sheet shows
		// the secret key, he types a wrong code (the message), then the code his authenticator gives for that key. Saved
		// when he closes the window, the application lock asks for that authenticator.
		[Fact]
		public void SecurityRequiresTheGoogleAuthenticatorConfiguredWithItsCode()
		{
			Start();
			Choose(Menu(Res.mnuFile), App.MainMenuManager.MnuOptions);
			var window = NSApplication.SharedApplication.Windows.Last(w => w.WindowController is OptionsWindowController);
			var page = SecurityPage(window);
			Descendants(page.View).OfType<NSButton>().First(b => b.Title == Res.lblRequireGoogleAuthenticator).PerformClick(null);
			var messages = new List<string>();
			string rawKey = null, key = null;
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (e.Alert != null)
				{
					messages.Add(e.Alert.MessageText);
					e.Result = 1000 + Array.FindIndex(e.Alert.Buttons, b => b.Title == Res.SaveButtonLabel || b.Title == Res.butOk);
				}
				else if (Shown<GoogleAuthenticatorConfigurationViewController>(e) is GoogleAuthenticatorConfigurationViewController sheet)
				{
					rawKey = sheet.RawKey;
					key = Descendants(e.Window.ContentView).OfType<NSTextField>().Single(f => f.PlaceholderString == Res.lblSecretKey).StringValue;
					Type(e.Window.ContentView, Res.lblValidationCode, "wrong");
					Press(e, Res.butValidate);
					Type(e.Window.ContentView, Res.lblValidationCode, GoogleAuthenticatorManager.GetPassword(rawKey, 0));
					Press(e, Res.butValidate);
				}
			};
			try
			{
				WhileUserAnswers(user, () =>
				{
					Descendants(page.View).OfType<NSButton>().First(b => b.Title == Res.butConfigure).PerformClick(null);
					window.PerformClose(null);
				});

				Assert.Equal(GoogleAuthenticatorManager.GetBase32Secret(rawKey), key);
				Assert.Equal(new[] { Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToValidateYourGoogleAuthenticator, string.Format(Res.PreferncesDiscardChangeMsg, Res.gbSecurity) }, messages);
				Assert.Equal(rawKey, Kernel.LockService.GoogleAuthenticatorKey);
			}
			finally
			{
				ApplicationLock.GoogleAuthenticatorKey = string.Empty;
			}
		}

		// File > Preferences > Security: Prompt for offline access ticked is kept when the user closes the window and saves.
		[Fact]
		public void SecurityKeepsThePromptForOfflineAccessTicked()
		{
			Start();
			Choose(Menu(Res.mnuFile), App.MainMenuManager.MnuOptions);
			var window = NSApplication.SharedApplication.Windows.Last(w => w.WindowController is OptionsWindowController);
			Descendants(SecurityPage(window).View).OfType<NSButton>().First(b => b.Title == Res.lblPromptForOfflineAccess).PerformClick(null);
			EventHandler<ModalEventArgs> user = (sender, e) => e.Result = 1000 + Array.FindIndex(e.Alert.Buttons, b => b.Title == Res.SaveButtonLabel);
			try
			{
				WhileUserAnswers(user, () => window.PerformClose(null));

				Assert.True(OptionManager.Options.PromptForOfflineAccess);
			}
			finally
			{
				OptionManager.Options.PromptForOfflineAccess = false;
			}
		}

		// Tools > Password analyzer opens the report of the entries that have a password: its table shows their names and
		// folders under the titles of its columns; the user ticks Show pwned password analysis, then Show all: the Pwned
		// column shows each password's strength, and none for the entry without a password.
		[Fact]
		public void PasswordAnalyzerOpensTheReportOfTheEntriesWithAPassword()
		{
			var db = Entry("db01", "abc");
			db.Group = "servers";
			Start(db, Entry("web01"), Entry("vault01", "k7#Qz!v9-Lm2$Wx4p"));
			NSTableView table = null;
			string[] listed = null, all = null;
			Func<string[]> rows = () => Enumerable.Range(0, (int)table.RowCount).Select(r => string.Join("|", new[] { 0, 1 }.Select(c => ((NSTableCellView)table.GetView(c, r, false)).TextField.StringValue)
				.Concat(new[] { table.GetView(2, r, false) is NSView cell ? ((global::Client.Controls.PasswordQualityView)cell.Subviews[0]).Strength.ToString() : "none" }))).OrderBy(r => r).ToArray();
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (Shown<PasswordAnalyzerReportViewController>(e) == null)
					return;
				table = Descendants(e.Window.ContentView).OfType<NSTableView>().Single();
				listed = rows();
				foreach (var box in new[] { Res.lblShowPwnedPasswordAnalysis, Res.cbShowAll })
					Press(e, box);
				all = rows();
			};

			WhileUserAnswers(user, () => Choose(Menu(Res.mnuTools), App.MainMenuManager.MnuPasswordAnalyzer));

			Assert.Equal(new[] { "Name", "Folder", "Pwned" }, table.TableColumns().Select(c => c.Title));
			Assert.Equal(new[] { "db01|servers|1", "vault01||4" }, listed);
			Assert.False(table.FindTableColumn((NSString)"pwned").Hidden);
			Assert.Equal(new[] { "db01|servers|1", "vault01||4", "web01||none" }, all);
		}
	}
}
