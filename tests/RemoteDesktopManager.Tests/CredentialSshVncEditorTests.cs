using System;
using System.IO;
using System.Linq;
using System.Threading;
using Foundation;
using AppKit;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;
using Res = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// A new credential (entry menu, Add credential) and the user's default credentials (File > My default credentials)
	// hold the user name and password typed; the SSH shell, VNC, SFTP and SCP editors take the host and port typed.
	public class CredentialSshVncEditorTests : ProgramStateTest
	{
		// The user types the user name and password (in the editable password field) in the credential editor shown and presses OK.
		static EventHandler<ModalEventArgs> TypesCredentials(string userName, string password, string name = "admin credential") => (sender, e) =>
		{
			var editor = Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<DefaultCredentialSettingsViewController>().First();
			Descendants(editor.View).OfType<NSTextField>().First(f => f.PlaceholderString == Res.lblUserName).StringValue = userName;
			Descendants(editor.View).OfType<global::Client.Controls.RDMPasswordTextField>().First(f => f.Editable).TypeText(password);
			if (string.IsNullOrEmpty(editor.ConnectionModel.Name))
				editor.ConnectionModel.Name = name;
			Press(e, Res.butOk);
		};

		static Connection WebEntry(string credentialConnectionID) => new Connection { ID = Guid.NewGuid(), Name = "intranet", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://intranet.example/login?u=$USERNAME$&p=$PASSWORD$", CredentialConnectionID = credentialConnectionID };

		// The credential added in the folder is saved; a web entry that uses it opens with its user name and password.
		[Fact]
		public void AddedCredentialGivesTheTypedUserNameAndPasswordToTheEntryThatUsesIt()
		{
			var folder = new Connection { ID = Guid.NewGuid(), Name = "web", Group = "web", ConnectionType = ConnectionType.Group };
			SelectNewSQLiteSource(folder);
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(folder) };
			WhileUserAnswers(TypesCredentials("ada", "Pa55 word"), () => menu.MnuAddCredential.PerformAction(menu.MnuAddCredential));

			var credential = DataSourceManager.DataSource.GetConnections().Single(c => c.ConnectionType == ConnectionType.Credential);
			var launched = OpenFromMenu.Launched(() => OpenFromMenu.Open(WebEntry(credential.ID.ToString()), false, credential), "xdg-open");

			Assert.Equal("xdg-open\nhttps://intranet.example/login?u=ada&p=Pa55+word\n", launched);
		}

		// Add entry: the user picks a credential kind in the list of kinds; the credential added is of that kind.
		[Fact]
		public void AddEntryAddsACredentialOfTheKindPicked()
		{
			var folder = new Connection { ID = Guid.NewGuid(), Name = "db", Group = "db", ConnectionType = ConnectionType.Group };
			SelectNewSQLiteSource(folder);
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(folder) };
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				var controllers = Descendants(e.Window.ContentView).Select(v => v.NextResponder).ToList();
				var chooser = controllers.OfType<AddConnectionViewController>().FirstOrDefault();
				var editor = controllers.OfType<ConnectionHostViewController>().FirstOrDefault();
				chooser?.TypeList.SelectItemWithTitle("Connection String");
				if (editor != null)
					editor.ConnectionViewController.ConnectionModel.Name = "db credential";
				Press(e, chooser == null && editor == null ? Res.butNewEntry : Res.butOk);
			};
			WhileUserAnswers(user, () => menu.MnuAddEntry.PerformAction(menu.MnuAddEntry));

			Assert.Equal(CredentialResolverConnectionType.ConnectionString, DataSourceManager.DataSource.GetConnections().Single(c => c.ConnectionType == ConnectionType.Credential).Credentials.CredentialType);
		}

		// Add data entry, New entry, the Credential kind: the user types the name and user name of a credential data entry
		// and types the password (the second entry's comes from the "…" generator), Use in the web browser left ticked; the
		// data source opened again (as at a restart) holds both, as credential data entries, and View password shows them.
		// Unticked, the box leaves the third with neither. OK with no name says that the name is required.
		[Fact]
		public void AddedCredentialDataEntriesKeepTheTypedUserNameAndPassword()
		{
			var folder = new Connection { ID = Guid.NewGuid(), Name = "bank", Group = "bank", ConnectionType = ConnectionType.Group };
			var source = SelectNewSQLiteSource(folder);
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(folder) };
			var alerts = new System.Collections.Generic.List<string>();
			string generated = null;
			EventHandler<ModalEventArgs> generator = (sender, e) =>
			{
				generated = Descendants(e.Window.ContentView).OfType<NSTextField>().First(f => f.PlaceholderString == Res.lblPassword).StringValue;
				Press(e, Res.butOk);
			};
			void Add(string name, string userName, string password, bool untick = false) => WhileUserAnswers((sender, e) =>
			{
				if (e.Alert != null)
				{
					alerts.Add(e.Alert.MessageText);
					return;
				}
				var views = Descendants(e.Window.ContentView).ToList();
				var editor = views.Select(v => v.NextResponder).OfType<CredentialDataEntrySettingsViewController>().FirstOrDefault();
				var chooser = views.Select(v => v.NextResponder).OfType<AddConnectionViewController>().FirstOrDefault();
				chooser?.TypeList.SelectItemWithTitle("Credential");
				if (editor == null)
				{
					views.OfType<NSButton>().FirstOrDefault(b => b.Title == (chooser == null ? Res.butNewEntry : Res.butOk))?.PerformClick(null);
					return;
				}
				Type(e.Window.ContentView, Res.lblName, name);
				Type(editor.View, Res.lblUserName, userName);
				if (untick)
					Press(e, Res.lblUseInWebBrowser);
				var options = views.OfType<NSButton>().First(b => b.Title == "…" && !b.Hidden);
				if (password != null)
					views.OfType<global::Client.Controls.RDMPasswordTextField>().Single().StringValue = password;
				else
					WhileUserAnswers(generator, () => options.Menu.Items.First(m => m.Title == Res.mnuPasswordGenerator).PerformAction());
				Press(e, Res.butOk);
				if (name.Length == 0)
					Press(e, Res.butCancel);
			}, () => menu.MnuAddDataEntry.PerformAction(menu.MnuAddDataEntry));

			Add("", "nobody", "none");
			Add("online banking", "ada", "Pa55 word");
			Add("broker", "charles", null);
			Add("old card", "ada", "0ld", true);

			var reopened = new Daldevel.RemoteDesktopManager.Business.DataSources.SQLiteConnectionDataSource { ID = source.ID, Name = source.Name, Database = source.Database };
			Assert.True(reopened.Initialize());
			DataSourceManager.DataSource = reopened;
			DataSourceManager.SelectDataSource();
			Assert.False(string.IsNullOrEmpty(generated));
			Assert.Equal(new[] { Daldevel.RemoteDesktopManager.Properties.MsgResources.TheSessionNameIsRequired }, alerts);
			Assert.Equal(new[] { "broker charles " + generated + " Credential", "old card   Credential", "online banking ada Pa55 word Credential" }, reopened.GetConnections().Where(c => c.ConnectionType == ConnectionType.DataEntry)
				.Select(c => $"{c.Name} {c.DataEntry.UserName} {c.DataEntry.Password} {c.DataEntry.CommonConnectionType()}").OrderBy(x => x));
			Assert.Equal(new[] { "Pa55 word", "ada" }, MenuJobTests.ViewPassword(reopened.GetConnections().Single(c => c.Name == "online banking")));
		}

		// File > My default credentials: the user types them; a web entry set to use them opens with them, at the next
		// start too: they are kept in the user's keychain file (in the data folder; another user's folder has none).
		[Fact]
		public void MyDefaultCredentialsAreUsedByTheEntryThatUsesThem()
		{
			var data = Path.Combine(Path.GetTempPath(), "rdm-data-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
			SelectNewSQLiteSource();
			OptionManager.LoadOptions(); // the start loads the options, and checks the (free) licence the menus wait for
			InitializeMainWindow();
			var item = (global::Client.ToolStripMenuItem)App.MainMenuManager.MnuMyDefaultCredentials;
			WhileUserAnswers(TypesCredentials("ada", "l0velace"), () => item.PerformAction(item));

			string Launched() => OpenFromMenu.Launched(() => OpenFromMenu.Open(WebEntry(global::Client.Scaffolds.ConnectionModel.PersonalCredentialID)), "xdg-open");
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", data + "-other");
			var other = Launched();
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);

			Assert.Equal("xdg-open\nhttps://intranet.example/login?u=&p=\n", other);
			Assert.Equal("xdg-open\nhttps://intranet.example/login?u=ada&p=l0velace\n", Launched());
		}

		// The user types the host, port, user name and password in the general tab of the type's editor.
		static void TypeHostAndCredentials(BaseSettingsViewController editor, string host, int port, string userName, string password)
		{
			var views = Descendants(editor.View).ToList();
			views.OfType<NSTextField>().First(f => f.PlaceholderString == Res.lblHost).StringValue = host;
			OverrideEditorTests.TypePort(editor.View, port);
			views.OfType<NSTextField>().First(f => f.PlaceholderString == Res.lblUserName).StringValue = userName;
			views.OfType<global::Client.Controls.RDMPasswordTextField>().First().StringValue = password;
		}

		// The SSH shell entry saved with what was typed opens (double-click: the embedded terminal) on the test sshd.
		[Fact]
		public void SshShellEditorTakesTheTypedHostAndPortTheTerminalOpensOn()
		{
			string Setting(string name, string value) => Environment.GetEnvironmentVariable("RDM_TEST_SSH_" + name) ?? value;
			var saved = EditorTests.Edit<SshShellConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.SSHShell, Terminal = { AlwaysAcceptFingerprint = true } },
				editor => TypeHostAndCredentials(editor, Setting("HOST", "127.0.0.1"), int.Parse(Setting("PORT", "2322")), Setting("USER", "rdmtest"), Setting("PASSWORD", "rdm-Test-42")));

			RunAsUser(() =>
			{
				EmbeddedConnectionResult opened = null;
				MainThreadQueue.Invoke(() => opened = (EmbeddedConnectionResult)ConnectionManager.OpenConnection(saved, new OpenConnectionParameter(OpenConnectionMode.Embedded)));
				var terminal = ((IDaldevelTerminalViewController)EmbeddedViewManager.GetEmbeddedView(opened)).Terminal;
				for (var end = DateTime.UtcNow.AddSeconds(30); !terminal.IsConnected && DateTime.UtcNow < end; Thread.Sleep(100)) { }
				Assert.True(terminal.IsConnected, terminal.TerminalControl.Text);
				MainThreadQueue.Invoke(() => EmbeddedViewManager.Close(opened.EmbeddedContainer));
			});
		}

		// The SFTP editor keeps what was typed in the entry's FTP settings, which the SFTP browser reads; the SCP editor in
		// its SCP settings.
		[Fact]
		public void SftpAndScpEditorsTakeTheTypedHostAndCredentials()
		{
			var sftp = EditorTests.Edit<SftpScpConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.SFTP }, editor => TypeHostAndCredentials(editor, "files02.example", 2222, "ada", "pw1"));
			var scp = EditorTests.Edit<SftpScpConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.SCP }, editor => TypeHostAndCredentials(editor, "files03.example", 2223, "bob", "pw2"));

			Assert.Equal("ada:pw1@files02.example:2222 bob:pw2@files03.example:2223", $"{sftp.Ftp.UserName}:{sftp.Ftp.Password}@{sftp.Ftp.Host}:{sftp.Ftp.Port} {scp.Scp.UserName}:{scp.Scp.Password}@{scp.Scp.Host}:{scp.Scp.Port}");
		}

		// Two SSH shell entries, each linked in its editor to a credential entry: the one whose credential holds the server's
		// password opens in a tab, where whoami prints the user; the one whose credential holds a wrong password shows the
		// authentication error.
		[Fact]
		public void SshShellEntryLinkedToACredentialLogsInWithIt()
		{
			string Setting(string name, string value) => Environment.GetEnvironmentVariable("RDM_TEST_SSH_" + name) ?? value;
			string Opened(string password)
			{
				var credential = new Connection { ID = Guid.NewGuid(), Name = "ssh credential", ConnectionType = ConnectionType.Credential, Credentials = { UserName = Setting("USER", "rdmtest"), Password = password } };
				var saved = EditorTests.Edit<SshShellConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.SSHShell, Terminal = { AlwaysAcceptFingerprint = true } }, editor =>
				{
					Type(editor.View, Res.lblHost, Setting("HOST", "127.0.0.1"));
					OverrideEditorTests.TypePort(editor.View, int.Parse(Setting("PORT", "2322")));
					EditorTests.Pick(editor.View.Window.ContentView, "Linked");
					EditorTests.Pick(editor.View.Window.ContentView, credential.Name);
				}, credential);
				return LogsIn(saved, () => OpenFromMenu.Open(saved, false, credential));
			}

			Assert.Contains(Setting("USER", "rdmtest") + "-in", Opened(Setting("PASSWORD", "rdm-Test-42")));
			Assert.Contains(CompletionCode.AuthenticationFailed.ToString(), Opened("not-the-password"));
		}

		// Two SSH entries that name each other as the entry of their private key: the one opened logs in with its password.
		[Fact]
		public void SshEntriesNamingEachOtherForTheirKeyLogIn()
		{
			string Setting(string name, string value) => Environment.GetEnvironmentVariable("RDM_TEST_SSH_" + name) ?? value;
			var entries = new[] { SshTerminalTests.Entry(Setting("PASSWORD", "rdm-Test-42")), SshTerminalTests.Entry(Setting("PASSWORD", "rdm-Test-42")) };
			entries[0].Terminal.PrivateKeyConnectionID = entries[1].ID.ToString();
			entries[1].Terminal.PrivateKeyConnectionID = entries[0].ID.ToString();

			Assert.Contains(Setting("USER", "rdmtest") + "-in", LogsIn(entries[0], () => OpenFromMenu.Open(entries[0], false, entries[1])));
		}

		// The user opens the SSH entry, answering the dialogs shown, and has whoami print the user: the text of its tab, else
		// that of the alert shown.
		static string LogsIn(Connection entry, Action open, Action<ModalEventArgs> answer = null)
		{
			string shown = null, text = null;
			WhileUserAnswers((sender, e) => { if (e.Alert != null) shown = e.Alert.InformativeText; else answer?.Invoke(e); }, () => RunAsUser(() => text = SshTerminalTests.Whoami(() =>
			{
				open();
				return (IDaldevelTerminalViewController)EmbeddedViewManager.GetEmbeddedView(entry);
			}, () => shown)));
			return text;
		}

		// Add credential (entry menu), twice: the user types the server's user name and password in the credential editor,
		// then a wrong password. Open from credential entry on an SSH entry, the first chosen: whoami prints the user; the
		// second: the authentication error is shown.
		[Fact]
		public void SshEntryOpenedFromACredentialEntryMadeInItsEditorLogsInWithIt()
		{
			string Setting(string name, string value) => Environment.GetEnvironmentVariable("RDM_TEST_SSH_" + name) ?? value;
			var ssh = new Connection { ID = Guid.NewGuid(), Name = "ssh01", ConnectionType = ConnectionType.SSHShell, Terminal = { Host = Setting("HOST", "127.0.0.1"), HostPort = int.Parse(Setting("PORT", "2322")), AlwaysAcceptFingerprint = true } };
			SelectNewSQLiteSource(ssh);
			InitializeMainWindow();
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(ssh) };
			WhileUserAnswers(TypesCredentials(Setting("USER", "rdmtest"), Setting("PASSWORD", "rdm-Test-42"), "server"), () => menu.MnuAddCredential.PerformAction(menu.MnuAddCredential));
			WhileUserAnswers(TypesCredentials(Setting("USER", "rdmtest"), "not-the-password", "wrong"), () => menu.MnuAddCredential.PerformAction(menu.MnuAddCredential));
			string Opened(string name) => LogsIn(ssh, () => menu.MnuOpenFromCredentialEntry.PerformAction(null), e =>
			{
				var outline = Descendants(e.Window.ContentView).OfType<NSOutlineView>().Single();
				outline.SelectRow(Enumerable.Range(0, (int)outline.RowCount).Single(i => outline.GetView(0, i, false).Subviews.OfType<NSTextField>().Single().StringValue == name), false);
				Press(e, Res.butOk);
			});

			Assert.Contains(Setting("USER", "rdmtest") + "-in", Opened("server"));
			Assert.Contains(CompletionCode.AuthenticationFailed.ToString(), Opened("wrong"));
		}

		// The VNC entry saved with what was typed opens: the Mac's open command gets its vnc:// address with the port. The
		// advanced tab keeps the compression level typed for the Tight encoding.
		[Fact]
		public void VncEditorTakesTheTypedHostAndPortTheConnectorOpens()
		{
			var saved = EditorTests.Edit<VNCConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.VNC, VNC = { PreferredEncoding = PreferredEncodingEnum.Tight } }, editor =>
			{
				TypeHostAndCredentials(editor, "mac02.example", 5901, "ada", "p w");
				Descendants(editor.View).OfType<NSTabView>().First().SelectAt(1);
				Type(editor.View, Res.lblCompressionLevel, "6");
			});

			var launched = OpenFromMenu.Launched(() => OpenFromMenu.Open(saved), "open");

			Assert.Equal("open\nvnc://ada:p+w@mac02.example:5901\n", launched);
			Assert.Equal(6, saved.VNC.CustomCompressionLevel);
		}
	}
}
