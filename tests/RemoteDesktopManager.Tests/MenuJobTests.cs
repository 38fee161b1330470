using System;
using System.Linq;
using System.Reflection;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;
using UIResources = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	public class MenuJobTests : ProgramStateTest
	{
		[Fact]
		public void CopyPasswordPutsTheEntrysPasswordOnThePasteboard()
		{
			ProgramServices.Register();
			var entry = new Connection { ID = Guid.NewGuid(), Name = "db01", ConnectionType = ConnectionType.SSHShell };
			entry.Terminal.Host = "db01.example";
			entry.Terminal.Username = "admin";
			entry.Terminal.Password = "s3cret";

			ActionManager.CopyPassword(entry);

			Assert.Equal("s3cret", NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString));
		}

		static T Shown<T>(ModalEventArgs e) where T : class =>
			e.Window == null ? null : Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<T>().FirstOrDefault();

		static Connection Entry(string name) => new Connection { ID = Guid.NewGuid(), Name = name, ConnectionType = ConnectionType.RDPConfigured, Host = name + ".example" };

		// Batch edit general chosen on two entries: the keywords the user types in the More section (its row clicked in the
		// outline, its Keywords box ticked) are saved on both.
		[Fact]
		public void BatchEditGeneralSavesTheKeywordsOnEachEntry()
		{
			ProgramServices.SelectNewSQLiteSource(Entry("web01"), Entry("web02"));
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(DataSourceManager.DataSource.GetConnections()) };
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				Descendants(e.Window.ContentView).OfType<NSOutlineView>().Single().SelectRow(1, false); // the user clicks More
				Press(e, UIResources.lblKeywords);
				Type(e.Window.ContentView, UIResources.lblKeywords, "prod");
				Press(e, UIResources.butOk);
			};

			WhileUserAnswers(user, () => menu.MnuBatchEditGeneral.PerformAction(menu.MnuBatchEditGeneral));

			Assert.Equal(new[] { "prod", "prod" }, DataSourceManager.DataSource.GetConnections().Select(c => c.MetaInformation.Keywords));
		}

		// web01 of the Local Data Source clicked in the navigation: Edit > Batch edit general gives it the keywords "dev", then Edit > Status > Expired
		// keeps them.
		[Fact]
		public void StatusAfterABatchEditKeepsTheKeywords()
		{
			ProgramServices.SelectNewSQLiteSource();
			var local = DataSourceStore.CreateDefaultDataSource(); // the XML file of a first start
			Assert.True(local.Initialize() && local.SaveConnection(Entry("web01")) != null);
			DataSourceManager.DataSource = local;
			DataSourceManager.SelectDataSource();
			OptionManager.LoadOptions();
			InitializeMainWindow();
			App.RefreshView();
			NavigationTests.Outline.SelectRow(Array.IndexOf(NavigationTests.Rows(), "web01"), false);
			var menu = App.MainMenuManager.EditMenuManager;
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				Descendants(e.Window.ContentView).OfType<NSOutlineView>().Single().SelectRow(1, false);
				Press(e, UIResources.lblKeywords);
				Type(e.Window.ContentView, UIResources.lblKeywords, "dev");
				Press(e, UIResources.butOk);
			};

			WhileUserAnswers(user, () => menu.MnuBatchEditGeneral.PerformAction(menu.MnuBatchEditGeneral));
			var expired = (global::Client.ToolStripMenuItem)menu.MnuStatus.DropDownItems.Single(i => i.Text == UIResources.lblStatusExpired);
			expired.PerformAction(expired);

			var saved = DataSourceManager.DataSource.GetConnections().Single();
			Assert.Equal(("dev", ConnectionStatus.Expire), (saved.MetaInformation.Keywords, saved.Status));
		}

		// Text that isn't a number, or nothing, typed into a number field (Batch edit's Monitors, the password generator's
		// length) is refused: the field keeps its value and the dialog stays open, OK saving the entries and Generate
		// making a password of that length.
		[Fact]
		public void NumberFieldsKeepTheirValueWhenTextIsTyped()
		{
			ProgramServices.SelectNewSQLiteSource(Entry("web01"), Entry("web02"));
			InitializeMainWindow();
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(DataSourceManager.DataSource.GetConnections()) };
			var kept = new System.Collections.Generic.List<string>();
			string password = null;
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				var fields = Descendants(e.Window.ContentView).OfType<NSTextField>().ToArray();
				var number = fields.Single(f => f.PlaceholderString == UIResources.gbMonitors || f.PlaceholderString == UIResources.lblLength);
				var value = number.StringValue;
				foreach (var text in new[] { "two", "" })
				{
					number.TypeText(text);
					kept.Add(number.StringValue == value ? "kept" : number.StringValue);
				}
				if (number.PlaceholderString == UIResources.lblLength)
				{
					Press(e, UIResources.butGenerate);
					password = fields.Single(f => f.PlaceholderString == UIResources.lblPassword).StringValue;
					kept.Add(password.Length.ToString() == value ? "kept" : password);
				}
				Press(e, UIResources.butOk);
			};

			WhileUserAnswers(user, () =>
			{
				menu.MnuBatchEditGeneral.PerformAction(menu.MnuBatchEditGeneral);
				var item = (global::Client.ToolStripMenuItem)App.MainMenuManager.MnuPasswordGenerator;
				item.PerformAction(item);
			});

			Assert.Equal(new[] { "kept", "kept", "kept", "kept", "kept" }, kept);
		}

		// Batch edit > Change credential on two entries of inherited credentials: the user picks Specific credentials,
		// unticks the password (the entries keep theirs) and types the user name; both entries get it.
		[Fact]
		public void BatchChangeCredentialGivesEachEntryTheTypedUserName()
		{
			var entries = new[] { Entry("srv01"), Entry("srv02") };
			foreach (var entry in entries)
			{
				entry.CredentialConnectionID = Daldevel.Utils.MacUtils.BuiltInConnectionId.Inherited;
				entry.SetPassword("s3cret");
			}
			ProgramServices.SelectNewSQLiteSource(entries);
			InitializeMainWindow();
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(DataSourceManager.DataSource.GetConnections()) };
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (Shown<BatchEditChangeCredentialViewController>(e) == null)
					return;
				Press(e, UIResources.rdbSpecifiedCredentials);
				Press(e, UIResources.lblPassword);
				Type(e.Window.ContentView, UIResources.lblUserName, "ada");
				Press(e, UIResources.butOk);
			};

			WhileUserAnswers(user, () => menu.MnuBatchEditChangeCredential.PerformAction(menu.MnuBatchEditChangeCredential));

			Assert.Equal(new[] { ":ada:s3cret", ":ada:s3cret" }, DataSourceManager.DataSource.GetConnections().Select(c => c.CredentialConnectionID + ":" + c.HostUserName + ":" + c.HostPassword));
		}

		// Batch edit > batch actions on two web entries: OK with no action picked keeps the dialog; the user then picks
		// Automatic autofill web in the popup, which gives both entries the usual names of the login fields.
		[Fact]
		public void BatchActionsRunsThePickedActionOnEachEntry()
		{
			ProgramServices.SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.Web }, new Connection { ID = Guid.NewGuid(), Name = "web02", ConnectionType = ConnectionType.Web });
			InitializeMainWindow();
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(DataSourceManager.DataSource.GetConnections()) };
			var kept = false;
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (!(Shown<BatchActionSelectionViewController>(e) is BatchActionSelectionViewController actions))
					return;
				Press(e, UIResources.butOk);
				kept = !actions.DialogHost.IsClosed;
				Descendants(e.Window.ContentView).OfType<NSPopUpButton>().Single().SelectItemWithTitle(UIResources.mnuAutomaticAutofillWeb);
				Press(e, UIResources.butOk);
			};

			WhileUserAnswers(user, () => menu.MnuBatchEditBatchActions.PerformAction(menu.MnuBatchEditBatchActions));

			Assert.True(kept);
			Assert.Equal(new[] { "userName,username", "userName,username" }, DataSourceManager.DataSource.GetConnections().Select(c => c.Web.UserNameControlId));
		}

		// Clipboard copy chosen on two entries (the user ticks Change the IDs and Resolve the variables in the copy options,
		// kept for the next copy), then Clipboard paste: two more entries like them, their variables resolved (the host of
		// the SSH shell wiki too, which its terminal settings keep).
		[Fact]
		public void ClipboardCopyThenPasteAddsCopiesOfTheEntries()
		{
			var named = new Connection { ID = Guid.NewGuid(), Name = "wiki", ConnectionType = ConnectionType.SSHShell, Terminal = { Host = "$NAME$.example" } };
			ProgramServices.SelectNewSQLiteSource(Entry("srv03"), named);
			InitializeMainWindow();
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(DataSourceManager.DataSource.GetConnections()) };
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.lblChangeID);
				Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.lblResolveVariables);
				Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.butOk);
			};

			WhileUserAnswers(user, () => menu.MnuClipboardCopy.PerformAction(menu.MnuClipboardCopy));
			menu.MnuClipboardPaste.PerformAction(menu.MnuClipboardPaste);

			Assert.Equal(new[] { "$NAME$.example", "srv03.example", "srv03.example", "wiki.example" }, DataSourceManager.DataSource.GetConnections().Select(c => c.HostWithPort).OrderBy(h => h));
			Assert.True(OptionManager.Options.CopyOptionParameters.ChangeID && OptionManager.Options.CopyOptionParameters.ResolveVariables);
		}

		// View password, shown for a credential data entry: the dialog shows the password the data entry holds; the user
		// picks Username in the popup, which shows its user name.
		[Fact]
		public void ViewPasswordShowsTheDataEntrysPasswordOrUserName()
		{
			var entry = new Connection { ID = Guid.NewGuid(), Name = "bank", ConnectionType = ConnectionType.DataEntry, DataEntry = { UserName = "ada", Password = "s3cret" } };
			entry.DataEntry.ConnectionTypes.Add(new DataEntryConnectionTypeInfo { DataEntryConnectionType = DataEntryConnectionType.Credential });
			ProgramServices.SelectNewSQLiteSource(entry);

			Assert.Equal(new[] { "s3cret", "ada" }, ViewPassword(entry));
		}

		// View password chosen in the entry menu of the entry: what its dialog shows, then what it shows with Username picked.
		internal static string[] ViewPassword(Connection entry)
		{
			OptionManager.LoadOptions(); // the start loads the options, and checks the (free) licence the menus wait for
			InitializeMainWindow();
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(entry) };
			menu.SetControlStates();
			Assert.True(menu.MnuDataEntryPasswordView.Visible && menu.MnuDataEntryPasswordView.Enabled);
			var shown = new System.Collections.Generic.List<string>();
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				var value = Descendants(e.Window.ContentView).OfType<NSTextField>().Single(f => !f.Editable);
				shown.Add(value.StringValue);
				Descendants(e.Window.ContentView).OfType<NSPopUpButton>().Single().SelectItemWithTitle(Daldevel.RemoteDesktopManager.Properties.UIResources.LblUsername0);
				shown.Add(value.StringValue);
			};

			WhileUserAnswers(user, () => menu.MnuDataEntryPasswordView.PerformAction(menu.MnuDataEntryPasswordView));
			return shown.ToArray();
		}

		// Todo chosen on an entry opens a tab listing the entry's to-dos, not another's.
		[Fact]
		public void TodoListsTheEntrysTodos()
		{
			var entry = Entry("srv01");
			ProgramServices.SelectNewSQLiteSource(entry);
			InitializeMainWindow();
			ConnectionManager.DataSource.Todo.SaveTodo(new Daldevel.RemoteDesktopManager.Business.Entities.TodoEntity { ConnectionID = entry.ID, Comment = "patch" });
			ConnectionManager.DataSource.Todo.SaveTodo(new Daldevel.RemoteDesktopManager.Business.Entities.TodoEntity { ConnectionID = Guid.NewGuid(), Comment = "other" });
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(DataSourceManager.DataSource.GetConnections()) };

			menu.MnuViewTodo.PerformAction(menu.MnuViewTodo);

			var todo = Assert.IsType<EmbeddedTodoViewController>(EmbeddedViewManager.GetEmbeddedView(entry));
			Assert.Equal("patch", Assert.Single(todo.TodoTableView.Todos).Comment);
		}

		// Create play list chosen on the two entries the user selected in the navigation of an SQLite data source: the user
		// keeps the list as an entry of the data source (Shared), starts it with the selected entries, presses OK in the list
		// editor (the two entries ticked) without a name (the message), then types its name and wait time, and names the
		// new entry in its editor.
		[Fact]
		public void CreatePlayListSavesAPlayListEntryOfTheChosenEntries()
		{
			var source = ProgramServices.SelectNewSQLiteSource(Entry("web01"), Entry("web02"));
			var entries = DataSourceManager.DataSource.GetConnections();
			InitializeMainWindow();
			App.RefreshView();
			NavigationTests.Outline.SelectRow(1, false); // the user selects web01 and web02
			NavigationTests.Outline.SelectRow(2, true);
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = App.FrmMain.Navigation };
			string told = null;
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (e.Alert != null)
					told = e.Alert.MessageText;
				else if (Shown<PlayListSaveLocationViewController>(e) != null)
					Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.lblShared);
				else if (Shown<PlayListDefaultSelectionViewController>(e) != null)
					Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.rdbPlayListSelectedEntries);
				else if (Shown<ConnectionHostViewController>(e) is ConnectionHostViewController editor)
				{
					editor.ConnectionViewController.ConnectionModel.Name = "Morning";
					Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.butOk);
				}
				else if (Shown<PlayListEditorViewController>(e) != null)
				{
					Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.butOk);
					Type(e.Window.ContentView, Daldevel.RemoteDesktopManager.Properties.UIResources.lblName, "Morning");
					Type(e.Window.ContentView, Daldevel.RemoteDesktopManager.Properties.UIResources.lblWaitTime, "2500");
					Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.butOk);
				}
			};
			ProgramServices.WhileUserAnswers(user, () => menu.MnuCreatePlayList.PerformAction(menu.MnuCreatePlayList));

			var reopened = new SQLiteConnectionDataSource { ID = source.ID, Name = source.Name, Database = source.Database };
			Assert.True(reopened.Initialize());
			var playList = reopened.GetConnections().Single(c => c.ConnectionType == ConnectionType.PlayList);
			Assert.Equal(new object[] { Daldevel.RemoteDesktopManager.Properties.MsgResources.TheNameIsRequired, "Morning", 2500 }, new object[] { told, playList.Name, playList.PlayList.ConnectionPlayList.WaitTime });
			Assert.Equal(entries.Select(c => c.ID).OrderBy(g => g), playList.PlayList.ConnectionPlayList.ConnectionIDs.OrderBy(g => g));
		}

		// Preferences chosen in the main window's menu: the user types a proxy address on the Proxy page of the options
		// window and closes the window; the options read again from their file have it.
		[Fact]
		public void PreferencesClosedSavesTheChangedOption()
		{
			ProgramServices.SelectNewSQLiteSource();
			App.Initialize(); // the main window, made as the program's start makes it (once)
			var options = (global::Client.ToolStripMenuItem)App.FrmMain.MainMenuManager.MnuOptions;
			options.PerformAction(options);
			var window = NSApplication.SharedApplication.Windows.Last(w => w.WindowController is OptionsWindowController);
			// the user picks Proxy in the General page's side bar and types the address in its field
			var general = Descendants(window.ContentView).Select(v => v.NextResponder).OfType<PagedPreferencesViewController>().First();
			Descendants(general.View).OfType<NSOutlineView>().First().SelectRow(3, false);
			var page = Descendants(window.ContentView).Select(v => v.NextResponder).OfType<ProxyGeneralPreferencesViewController>().First();
			var address = Descendants(page.View).OfType<NSTextField>().First(f => f.Editable);
			address.StringValue = "proxy.example";
			address.SendAction(address.Action, address.Target);
			window.PerformClose(null);

			OptionManager.LoadOptions();
			Assert.Equal("proxy.example", OptionManager.Options.DefaultProxy?.Address);
		}
	}
}
