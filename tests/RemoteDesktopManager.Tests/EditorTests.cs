using System;
using System.IO;
using System.Linq;
using AppKit;
using global::Client.Scaffolds;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;

namespace RemoteDesktopManager.Tests
{
	// Edit chosen on an entry of each group of types: the editor of the entry's type is the one its attribute names,
	// the user changes a setting in it, presses OK, and the saved entry carries the value.
	public class EditorTests : ProgramStateTest
	{
		// The entry (with the others beside it) is saved in a new selected SQLite data source; Edit is chosen on it in the
		// entry menu; the user acts in the type's editor shown (T, found among the dialog's controllers) and presses OK
		// (a dialog or alert the user brings up from the editor is answered by the test's own handler; no alert shows on
		// OK). The entry as saved.
		internal static Connection Edit<T>(Connection entry, Action<T> user, params Connection[] others) where T : BaseSettingsViewController
		{
			entry.ID = Guid.NewGuid();
			entry.Name = "entry01";
			var source = ProgramServices.SelectNewSQLiteSource(others.Prepend(entry).ToArray());
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(DataSourceManager.DataSource.GetConnections().Single(c => c.ID == entry.ID)) };
			var shown = 0;
			var ok = false;
			EventHandler<ModalEventArgs> handler = (sender, e) =>
			{
				Assert.False(ok && e.Alert != null, e.Alert?.MessageText);
				var editor = Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<BaseSettingsViewController>().FirstOrDefault();
				if (editor == null)
				{
					return;
				}
				user(Assert.IsType<T>(editor));
				shown++;
				ok = true;
				e.Window.ContentView.Subviews.OfType<NSButton>().First(b => b.Title == Daldevel.RemoteDesktopManager.Properties.UIResources.butOk).PerformClick(null);
			};
			ProgramServices.WhileUserAnswers(handler, () => menu.MnuEditConnection.PerformAction(menu.MnuEditConnection));

			Assert.Equal(1, shown);
			var reopened = new SQLiteConnectionDataSource { ID = source.ID, Name = source.Name, Database = source.Database };
			Assert.True(reopened.Initialize());
			return reopened.GetConnections().Single(c => c.ID == entry.ID);
		}

		// The title chosen in the shown popup that holds it.
		internal static NSPopUpButton Pick(NSView view, string title)
		{
			var popup = Descendants(view).OfType<NSPopUpButton>().First(p => !p.Hidden && p.IndexOfItem(title) >= 0);
			popup.SelectItemWithTitle(title);
			return popup;
		}

		// The general page's popups: Linked shows Browse credentials (not the embedded credentials' Set); the credential
		// entry chosen then (shown again when the entry is edited again) and the display mode shown as chosen are saved;
		// Linked with no credential chosen falls back to the entry's own credentials; the private vault's search is typed.
		[Fact]
		public void FtpEditorSavesTheHostCredentialAndDisplayMode()
		{
			var credential = new Connection { ID = Guid.NewGuid(), Name = "ftp credential", ConnectionType = ConnectionType.Credential };
			var saved = Edit<FtpConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.FTP, FTP = { Host = "ftp01" } }, editor =>
			{
				Type(editor.View, UIResources.lblHost, "ftp02.example");
				Pick(editor.View.Window.ContentView, "Linked");
				var shown = Descendants(editor.View.Window.ContentView).OfType<NSButton>().Where(b => !b.Hidden && (b.Title == UIResources.butBrowseCredentials || b.Title == UIResources.butSetEmbeddedCredentials));
				Assert.Equal(new[] { UIResources.butBrowseCredentials }, shown.Select(b => b.Title));
				Pick(editor.View.Window.ContentView, credential.Name);
				Assert.Equal("Window", Pick(editor.View.Window.ContentView, "Window").TitleOfSelectedItem);
			}, credential);
			Edit<FtpConnectionSettingsViewController>(saved, editor => Assert.Contains(Descendants(editor.View.Window.ContentView).OfType<NSPopUpButton>(), p => !p.Hidden && p.TitleOfSelectedItem == credential.Name), credential);
			var unlinked = Edit<FtpConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.FTP, FTP = { Host = "ftp01" } }, editor => Pick(editor.View.Window.ContentView, "Linked"));
			var searched = Edit<FtpConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.FTP, FTP = { Host = "ftp01" } }, editor =>
			{
				Pick(editor.View.Window.ContentView, "Private vault");
				Assert.DoesNotContain(Descendants(editor.View.Window.ContentView).OfType<NSTextField>(), f => f.Hidden && f.PlaceholderString == UIResources.lblPrivateVaultSearchString);
				Type(editor.View.Window.ContentView, UIResources.lblPrivateVaultSearchString, "ftp*");
			});

			Assert.Equal("ftp02.example " + credential.ID + " Window", $"{saved.FTP.Host} {saved.CredentialConnectionID} {saved.DisplayMode}");
			Assert.Equal(string.Empty, unlinked.CredentialConnectionID ?? string.Empty);
			Assert.Equal("ftp*", searched.CredentialPrivateVaultSearchString);
		}

		// The proxy port stays disabled while the entry uses no proxy.
		[Fact]
		public void TelnetEditorSavesTheHost()
		{
			var saved = Edit<TelnetTerminalConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.Telnet }, editor =>
			{
				Type(editor.View, UIResources.lblHost, "tel02.example");
				Assert.False(Descendants(editor.View).OfType<global::Client.Controls.PortSelectorView>().Last().Enabled);
			});

			Assert.Equal("tel02.example", saved.Terminal.Host);
		}

		// The password typed in the credential entry's password field is saved.
		[Fact]
		public void CredentialEditorSavesTheTypedPassword()
		{
			var saved = Edit<DefaultCredentialSettingsViewController>(new Connection { ConnectionType = ConnectionType.Credential, Credentials = { CredentialType = CredentialResolverConnectionType.Default, UserName = "admin" } },
				editor => Descendants(editor.View).OfType<global::Client.Controls.RDMPasswordTextField>().First().StringValue = "Pa55word");

			Assert.Equal("Pa55word", saved.Credentials.Password);
		}

		// "…" beside the password offers the password generator: cancelled, the typed password stays; the one chosen by OK is saved.
		[Fact]
		public void CredentialEditorSavesTheGeneratedPassword()
		{
			var generated = new System.Collections.Generic.List<string>();
			EventHandler<ModalEventArgs> generator = (sender, e) =>
			{
				generated.Add(Descendants(e.Window.ContentView).OfType<NSTextField>().First(f => f.PlaceholderString == UIResources.lblPassword).StringValue);
				Press(e, generated.Count == 1 ? UIResources.butCancel : UIResources.butOk);
			};
			var saved = Edit<DefaultCredentialSettingsViewController>(new Connection { ConnectionType = ConnectionType.Credential, Credentials = { CredentialType = CredentialResolverConnectionType.Default } }, editor =>
			{
				var field = Descendants(editor.View).OfType<global::Client.Controls.RDMPasswordTextField>().First();
				field.StringValue = "Typed1";
				var options = Descendants(editor.View).OfType<NSButton>().First(b => b.Title == "…" && !b.Hidden);
				Action generate = () =>
				{
					options.PerformClick(null);
					WhileUserAnswers(generator, () => options.Menu.Items.First(m => m.Title == UIResources.mnuPasswordGenerator).PerformAction());
				};
				generate();
				Assert.Equal("Typed1", field.StringValue);
				generate();
			});

			Assert.Equal(2, generated.Count);
			Assert.Equal(generated[1], saved.Credentials.Password);
		}

		// The note typed in the editor's text view (a Markdown note's, in its Markdown editor) is saved when OK is pressed;
		// a rich text note keeps its accented letters.
		[Fact]
		public void SecureNoteEditorSavesTheTypedNote()
		{
			Connection Note(SecureNoteType type)
			{
				var note = new Connection { ConnectionType = ConnectionType.DataEntry, DataEntry = { SecureNoteType = type } };
				note.DataEntry.ConnectionTypes.Add(new DataEntryConnectionTypeInfo { DataEntryConnectionType = DataEntryConnectionType.SecureNote });
				return note;
			}

			var saved = Edit<SecureNoteDataEntrySettingsViewController>(Note(SecureNoteType.Text), editor => editor.View.Subviews.OfType<NSTextView>().First().Value = "door code 4711");
			var markdown = Edit<SecureNoteDataEntrySettingsViewController>(Note(SecureNoteType.Markdown), editor => Descendants(editor.View).OfType<NSTextView>().Single().Value = "# Door");
			var rich = Note(SecureNoteType.RichText);
			rich.DataEntry.SecureNoteRtf = @"{\rtf1\ansi caf\u233\'e9 ok}";
			var richSaved = Edit<SecureNoteDataEntrySettingsViewController>(rich, editor => { });

			Assert.Equal("door code 4711 # Door", saved.DataEntry.SecureNoteRtf + " " + markdown.DataEntry.SecureNoteRtf);
			Assert.Equal("caf\u00e9 ok", richSaved.DataEntry.SecureNoteRtf.ToNSAttributedString().Value);
		}

		// The folder's credential entry is the one chosen in its popup once Linked is the source.
		[Fact]
		public void FolderEditorSavesTheServerHostAndCredential()
		{
			var credential = new Connection { ID = Guid.NewGuid(), Name = "srv credential", ConnectionType = ConnectionType.Credential };
			var saved = Edit<ComputerGroupSettingsViewController>(new Connection { ConnectionType = ConnectionType.Group, Group = "entry01", GroupDetails = { GroupType = GroupConnectionType.Server } }, editor =>
			{
				Type(editor.View, UIResources.lblHost, "srv02.example");
				Pick(editor.View.Window.ContentView, "Linked");
				Pick(editor.View.Window.ContentView, credential.Name);
			}, credential);

			Assert.Equal("srv02.example " + credential.ID, saved.GroupDetails.Host + " " + saved.CredentialConnectionID);
		}

		[Fact]
		public void ContactEditorSavesTheEmail()
		{
			var saved = Edit<ContactSettingsViewController>(new Connection { ConnectionType = ConnectionType.Contact, MetaInformation = { ContactType = ContactConnectionType.Default, FirstName = "Ada", LastName = "Byron" } },
				editor => Type(editor.View.Window.ContentView, UIResources.lblEmailAddress, "ada@example.org"));

			Assert.Equal("ada@example.org", saved.MetaInformation.Email);
		}

		// The PDF editor shows the general document page in its tab. The local file is typed or chosen by Browse; the URL
		// radio takes the URL typed. The HTML document keeps the text typed in its editor.
		[Fact]
		public void DocumentEditorsSaveTheFile()
		{
			var file = Path.GetTempFileName();
			EventHandler<ModalEventArgs> panel = (sender, e) => e.Panel.Url = Foundation.NSUrl.FromFilename(file);
			var word = Edit<GeneralDocumentSettingsViewController>(new Connection { ConnectionType = ConnectionType.Document, Document = { DocumentType = DocumentConnectionType.Word } },
				editor => WhileUserAnswers(panel, () => Descendants(editor.View).OfType<NSButton>().First(b => b.Title == UIResources.butBrowse).PerformClick(null)));
			var pdf = Edit<PDFDocumentSettingsViewController>(new Connection { ConnectionType = ConnectionType.Document, Document = { DocumentType = DocumentConnectionType.PDF } }, editor =>
			{
				Type(editor.View, UIResources.lblLocalFile, file);
				Descendants(editor.View).OfType<NSButton>().First(b => b.Title == UIResources.lblUrl).PerformClick(null);
				Type(editor.View, UIResources.lblUrl, "https://docs.example/a.pdf");
			});

			Assert.Equal(file + " https://docs.example/a.pdf", word.Document.Filename + " " + pdf.Document.Filename);
			Assert.Equal(DocumentDataMode.LocalFileWithDocumentBrowser, pdf.Document.DocumentDataMode);
			var html = Edit<HtmlEditorDocumentSettingsViewController>(new Connection { ConnectionType = ConnectionType.Document, Document = { DocumentType = DocumentConnectionType.HtmlEditor } },
				editor => Descendants(editor.View).OfType<NSTextView>().Single().Value = "<p>Hello</p>");
			Assert.Equal("<p>Hello</p>", System.Text.Encoding.UTF8.GetString(html.Document.Data));
		}

		// The folder renamed in its editor's name field takes the entries it holds along.
		[Fact]
		public void FolderRenamedInItsEditorTakesItsEntries()
		{
			var entry = new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.WebBrowser, Group = "entry01" };
			Edit<ComputerGroupSettingsViewController>(new Connection { ConnectionType = ConnectionType.Group, Group = "entry01", GroupDetails = { GroupType = GroupConnectionType.Server } },
				editor => Type(editor.View.Window.ContentView, UIResources.lblName, "hosts"), entry);

			Assert.Equal("hosts", DataSourceManager.DataSource.GetConnections().Single(c => c.ID == entry.ID).Group);
		}

		// An add-on's entry is edited by the editor marked for its add-on, which keeps the add-on's settings in the entry.
		[Fact]
		public void AddOnEditorsSaveTheirSettings()
		{
			Connection AddOn(string id) => new Connection { ConnectionType = ConnectionType.AddOn, ConnectionSubType = new Guid(id).ToString() };

			var noMachine = Edit<NoMachineSettingsViewController>(AddOn(global::RemoteDesktopManager.AddOn.NoMachineAddOn.ADDON_ID), editor => Type(editor.View, UIResources.lblProfile, "/home/ada/office.nxs"));
			var vmrc = Edit<VMwareVmrcSettingsViewController>(AddOn(global::RemoteDesktopManager.AddOn.VMwareVmrcAddOn.ADDON_ID), editor =>
			{
				Type(editor.View, UIResources.lblHost, "esx02.example");
				Type(editor.View, UIResources.lblVMName, "vm02");
				Type(editor.View, UIResources.lblUserName, "ada");
				Descendants(editor.View).OfType<NSButton>().First(b => b.Title == UIResources.lblPromptForVMName).PerformClick(null);
			});

			Assert.Equal("/home/ada/office.nxs", global::RemoteDesktopManager.AddOn.NoMachineConfiguration.FromXml(noMachine.AddOn.Properties).Profile);
			var configuration = VmrcConfiguration.FromXml(vmrc.AddOn.Properties);
			Assert.Equal("ada@esx02.example/vm02 True", $"{configuration.UserName}@{configuration.Hostname}/{configuration.VMName} {configuration.PromptForVMName}");
		}

		// The SSH command line session tool keeps the command typed.
		[Fact]
		public void SshCommandLineToolEditorSavesTheCommand()
		{
			var saved = Edit<SSHCommandLineConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.SessionTool, Tools = { ConnectionType = SessionToolConnectionType.SSHCommandLine } },
				editor => Type(editor.View, UIResources.lblCommandLine, "uptime"));

			Assert.Equal("uptime", saved.CommandLine);
		}

		// The command line editor's general tab keeps the command, its working directory and the wait for its end; its
		// parameters tab, the parameter to ask for when it opens.
		[Fact]
		public void CommandLineEditorSavesTheCommandAndItsParameters()
		{
			var saved = Edit<CmdConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.CommandLine }, editor =>
			{
				Type(editor.View, UIResources.lblCommandLine, "/usr/bin/rsync -a {1} /backup");
				Type(editor.View, UIResources.lblWorkingDirectory, "/home/ada");
				Descendants(editor.View).OfType<NSButton>().First(b => b.Title == UIResources.lblWaitForApplicationToExit).PerformClick(null);
				Descendants(editor.View).OfType<NSTabView>().First().SelectAt(2);
				Descendants(editor.View).OfType<NSButton>().First(b => b.Title == string.Format(UIResources.lblPromptForParameterX, 1)).PerformClick(null);
			});

			Assert.Equal("/usr/bin/rsync -a {1} /backup /home/ada True 1", $"{saved.CommandLine} {saved.CommandLineWorkingDirectory} {saved.CommandLineWaitForApplicationToExit} {saved.Cmd.Parameter1DataType}");
		}

		// The web, wallet and credential data entry editors each keep the value typed (the web entry's URL and the
		// equivalent URLs typed one a line; the driver license, labelled by its wallet type, the social security number
		// hidden; the credential's user name, when it is also used in the browser).
		[Fact]
		public void DataEntryEditorsSaveTheTypedValues()
		{
			Connection DataEntry(params DataEntryConnectionType[] types)
			{
				var entry = new Connection { ConnectionType = ConnectionType.DataEntry };
				entry.DataEntry.ConnectionTypes.AddRange(types.Select(type => new DataEntryConnectionTypeInfo { DataEntryConnectionType = type }));
				return entry;
			}

			EventHandler<ModalEventArgs> urls = (sender, e) =>
			{
				Descendants(e.Window.ContentView).OfType<NSTextView>().Single().Value = "https://web02.example.org\nhttps://web02.example.net";
				Press(e, UIResources.butOk);
			};
			var web = Edit<WebDataEntrySettingsViewController>(DataEntry(DataEntryConnectionType.Web), editor =>
			{
				Type(editor.View, UIResources.lblUrl, "https://web02.example");
				WhileUserAnswers(urls, () => Descendants(editor.View).OfType<NSButton>().First(b => b.Title == UIResources.butEquivalentUrls).PerformClick(null));
			});
			var wallet = Edit<WalletDataEntrySettingsViewController>(DataEntry(DataEntryConnectionType.Wallet), editor =>
			{
				Assert.Contains(Descendants(editor.View).OfType<NSTextField>(), f => f.StringValue == UIResources.lblDriverLicense + ":");
				Assert.True(Descendants(editor.View).OfType<global::Client.Controls.RDMPasswordView>().Single().Hidden);
				Type(editor.View, UIResources.lblDriverLicense, "D-4711");
			});
			var credential = Edit<CredentialDataEntrySettingsViewController>(DataEntry(DataEntryConnectionType.Credential, DataEntryConnectionType.Browser), editor => Type(editor.View, UIResources.lblUserName, "ada"));

			Assert.Equal("https://web02.example D-4711 ada", $"{web.DataEntry.Url} {wallet.DataEntry.WalletDriverLicense} {credential.DataEntry.UserName}");
			Assert.Equal("https://web02.example.org, https://web02.example.net", web.DataEntry.Urls);
		}

		// The Pleasant Password Server editor takes the entry the user picks in the server's picker; the 1Password and
		// DPS editors keep their vault and server, and their Browse of the vaults asks first for the URL of the vaults.
		[Fact]
		public void VaultCredentialEditorsSaveTheirAccount()
		{
			EventHandler<ModalEventArgs> picker = (sender, e) =>
			{
				if (e.Window != null && Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<SelectPleasantPasswordServerEntryViewController>().Any())
				{
					Type(e.Window.ContentView, UIResources.lblId, "7f3a");
					Type(e.Window.ContentView, UIResources.lblName, "db-admin");
					Press(e, UIResources.butOk);
				}
			};
			var pleasant = Edit<PleasantPasswordServerCredentialSettingsViewController>(new Connection { ConnectionType = ConnectionType.Credential, Credentials = { CredentialType = CredentialResolverConnectionType.PleasantPasswordServer, PleasantPasswordServerWebUrl = "https://vault.example", PleasantPasswordServerUserName = "ada", PleasantPasswordServerPassword = "pw" } },
				editor => WhileUserAnswers(picker, () => Descendants(editor.View).OfType<NSButton>().First(b => b.Title == UIResources.butBrowse).PerformClick(null)));
			var alerts = new System.Collections.Generic.List<string>();
			EventHandler<ModalEventArgs> told = (sender, e) => alerts.Add(e.Alert.MessageText);
			void Browse(NSView view, string title) => WhileUserAnswers(told, () => Descendants(view).OfType<NSButton>().First(b => b.Title == title && !b.Hidden).PerformClick(null));
			var onePassword = Edit<OnePasswordCredentialSettingsViewController>(new Connection { ConnectionType = ConnectionType.Credential, Credentials = { CredentialType = CredentialResolverConnectionType.OnePassword, OnePasswordMode = OnePasswordModeType.Custom, OnePasswordWebHostMode = OnePasswordWebHostMode.WebBrowserHost } }, editor =>
			{
				Type(editor.View, UIResources.lblPassword, "1pw");
				Browse(editor.View, UIResources.butBrowseVaults);
				Type(editor.View, UIResources.lblUserName, "ada@example.com");
				Type(editor.View, UIResources.lblUrl, "https://team.1password.example");
				Browse(editor.View, UIResources.butBrowseVaults);
			});
			var dps = Edit<DPSCredentialsSettingViewController>(new Connection { ConnectionType = ConnectionType.Credential, Credentials = { CredentialType = CredentialResolverConnectionType.DPS, DPSRepositoryName = "main", DPSRepositoryID = "r1", DPSCredentialId = "c1" } }, editor =>
			{
				Browse(editor.View, UIResources.butBrowseVaults);
				Type(editor.View, UIResources.lblServerUrl, "https://dps.example");
			});

			Assert.Equal("db-admin 7f3a https://dps.example", $"{pleasant.Credentials.PleasantPasswordServerCredentialName} {pleasant.Credentials.PleasantPasswordServerCredentialID} {dps.Credentials.DPSServer}");
			Assert.Equal("ada@example.com https://team.1password.example", $"{onePassword.Credentials.OnePasswordUsername} {onePassword.Credentials.OnePasswordWebUrl}");
			Assert.Equal(new[] { MsgResources.TheUrlIsRequired, string.Format(MsgResources.UnableToRetrieveXCredentials, BusinessResources.CredentialResolverConnectionType_OnePassword), MsgResources.TheServerUrlIsRequired }, alerts);
		}

		// The editor refuses OK unless its macro delay field (the entry's delay, 2000 ms in a new entry) holds 2000 to 999999 ms.
		[Fact]
		public void OneDriveEditorSavesThePassword()
		{
			var saved = Edit<OneDriveConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.OneDrive },
				editor => Type(editor.View, UIResources.lblPassword, "0neDrive!"));

			Assert.Equal("0neDrive!", saved.SkyDrive.Password);
		}

		// The proxy server takes its default port when none is given; the tunnel keeps the hosts and port the user gave.
		[Fact]
		public void ProxyEditorsSaveTheirHosts()
		{
			var server = Edit<ProxyServerConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.ProxyServer },
				editor => Type(editor.View, UIResources.lblHost, "proxy02.example"));
			var tunnel = Edit<ProxyTunnelConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.ProxyTunnel }, editor =>
			{
				Type(editor.View, UIResources.lblProxyHost, "proxy02.example");
				Type(editor.View, UIResources.lblLocalHost, "127.0.0.1");
				Type(editor.View, UIResources.lblRemoteHost, "rdp02.example");
				OverrideEditorTests.TypePort(editor.View, 13389);
				OverrideEditorTests.TypePort(editor.View, 8080, 1);
				OverrideEditorTests.TypePort(editor.View, 3389, 2);
			});

			Assert.Equal("proxy02.example:8999", server.ProxyServer.Host + ":" + server.ProxyServer.Port);
			Assert.Equal("proxy02.example:8080>rdp02.example:3389:13389", tunnel.ProxyTunnel.ProxyHost + ":" + tunnel.ProxyTunnel.ProxyPort + ">" + tunnel.ProxyTunnel.Host + ":" + tunnel.ProxyTunnel.Port + ":" + tunnel.ProxyTunnel.LocalPort);
		}

		// Passportal's Browse asks first for the endpoint; then for the organization passphrase (when prompted for) before
		// showing the passwords of the server, which tells it cannot be reached (again on Refresh) and shows none; the
		// account and the prompt with the password list at opening are saved.
		[Fact]
		public void PassPortalEditorSavesItsAccount()
		{
			var alerts = new System.Collections.Generic.List<string>();
			var refreshTold = false;
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (e.Alert != null)
					alerts.Add(e.Alert.MessageText);
				else if (Descendants(e.Window.ContentView).Any(f => (f as NSTextField)?.PlaceholderString == UIResources.lblOrganizationPassphrase))
				{
					Type(e.Window.ContentView, UIResources.lblOrganizationPassphrase, "org-pass");
					Press(e, UIResources.butOk);
				}
				else if (Descendants(e.Window.ContentView).Any(f => (f as NSTextField)?.PlaceholderString == UIResources.lblFilter))
				{
					Type(e.Window.ContentView, UIResources.lblFilter, "db");
					var told = alerts.Count;
					Descendants(e.Window.ContentView).OfType<NSOutlineView>().Single().Menu.Items.Single(i => i.Title == UIResources.mnuRefresh).PerformAction();
					refreshTold = alerts.Count > told;
				}
			};
			var saved = Edit<PassPortalCredentialSettingsViewController>(new Connection { ConnectionType = ConnectionType.Credential, Credentials = { CredentialType = CredentialResolverConnectionType.PassPortal } }, editor =>
			{
				NSButton Button(string title) => Descendants(editor.View).OfType<NSButton>().First(b => b.Title == title);
				WhileUserAnswers(user, () => Button(UIResources.butBrowse).PerformClick(null));
				Type(editor.View, UIResources.lblUserName, "ada");
				Type(editor.View, UIResources.lblPassword, "pp-pw");
				Type(editor.View, UIResources.lblEndpoint, "127.0.0.1:9");
				Button(UIResources.lblPromptForOrganizationPassphrase).PerformClick(null);
				Button(UIResources.lblPromptWithPasswordList).PerformClick(null);
				WhileUserAnswers(user, () => Button(UIResources.butBrowse).PerformClick(null));
			});

			Assert.Equal("ada 127.0.0.1:9 True", $"{saved.Credentials.PassPortalUsername} {saved.Credentials.PassPortalEndPoint} {saved.Credentials.PassPortalPromptWithPasswordList}");
			Assert.Equal(MsgResources.TheEndpointIsRequired, alerts[0]);
			Assert.True(refreshTold, string.Join("; ", alerts));
		}

		// The group filter is kept for the extension version (5 or 6).
		[Fact]
		public void ScreenConnectEditorSavesTheSession()
		{
			var saved = Edit<ScreenConnectConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.ScreenConnect, ScreenConnect = { Version = "ForceVersion5Or6" } }, editor =>
			{
				Type(editor.View, UIResources.lblSession, "desk02");
				Type(editor.View, UIResources.lblGroupFilter, "Sales");
			});

			Assert.Equal("desk02 Sales", saved.ScreenConnect.SessionMachineName + " " + saved.ScreenConnect.GroupFilter);
		}

		[Fact]
		public void JumpDesktopEditorSavesTheHost()
		{
			var saved = Edit<JumpDesktopConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.JumpDesktop },
				editor => Type(editor.View, UIResources.lblHost, "jump02.example"));

			Assert.Equal("jump02.example", saved.JumpDesktop.Host);
		}

		[Fact]
		public void GoogleDriveEditorSavesThePassword()
		{
			var saved = Edit<GoogleDriveConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.GoogleDrive },
				editor => Descendants(editor.View).OfType<global::Client.Controls.RDMPasswordTextField>().First().StringValue = "G00gle!");

			Assert.Equal("G00gle!", saved.GoogleDrive.Password);
		}

		// The user picks the machine by name and types it: the name is saved, the ID dropped; the host is the computer
		// typed in Browse's dialog (after OK with none was refused).
		[Fact]
		public void HyperVEditorSavesTheMachineChosenByName()
		{
			EventHandler<ModalEventArgs> computer = (sender, e) =>
			{
				Press(e, UIResources.butOk);
				Type(e.Window.ContentView, UIResources.lblMachineName, "hv02.example");
				Press(e, UIResources.butOk);
			};
			var saved = Edit<HyperVConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.HyperV, HyperV = { MachineID = "4d2f" } }, editor =>
			{
				WhileUserAnswers(computer, () => Descendants(editor.View).OfType<NSButton>().First(b => b.Title == UIResources.butBrowse).PerformClick(null));
				Descendants(editor.View).OfType<NSPopUpButton>().First().SelectItemWithTitle(UIResources.lblByName);
				Type(editor.View, UIResources.lblMachineName, "vm02");
			});

			Assert.Equal("hv02.example/vm02:", saved.HyperV.Host + "/" + saved.HyperV.MachineName + ":" + saved.HyperV.MachineID);
		}

		// The port typed in the general tab's port field reaches the entry through the tab's VNCPort; the settings tab
		// keeps the display request ticked and the custom display typed.
		[Fact]
		public void AppleRemoteDesktopEditorSavesTheHostAndTypedPort()
		{
			var saved = Edit<AppleRemoteDesktopConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.AppleRemoteDesktop, VNC = { SelectDisplayMode = "Custom" } }, editor =>
			{
				Type(editor.View, UIResources.lblHost, "mac02.example");
				OverrideEditorTests.TypePort(editor.View, 5901);
				Descendants(editor.View).OfType<NSTabView>().First().SelectAt(1);
				Descendants(editor.View).OfType<NSButton>().First(b => b.Title == UIResources.lblVirtualDisplay).PerformClick(null);
				Type(editor.View, UIResources.lblDisplay, "2");
			});

			Assert.Equal("mac02.example:5901 VirtualDisplay 1", $"{saved.VNC.Host}:{saved.VNC.Port} {saved.VNC.ARDSessionSelectRequestType} {saved.VNC.SelectDisplayIndex}");
		}
	}
}
