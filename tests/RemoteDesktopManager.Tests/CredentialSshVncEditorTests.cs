using System;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;
using Res = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// A new credential (entry menu, Add credential) and the user's default credentials (File > My default credentials)
	// hold the user name and password typed; the SSH shell and VNC editors take the host and port typed.
	public class CredentialSshVncEditorTests : ProgramStateTest
	{
		// The user types the user name and password in the credential editor shown and presses OK.
		static EventHandler<ModalEventArgs> TypesCredentials(string userName, string password) => (sender, e) =>
		{
			var editor = Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<DefaultCredentialSettingsViewController>().First();
			Descendants(editor.View).OfType<NSTextField>().First(f => f.PlaceholderString == Res.lblUserName).StringValue = userName;
			Descendants(editor.View).OfType<global::Client.Controls.RDMPasswordTextField>().First().StringValue = password;
			if (string.IsNullOrEmpty(editor.ConnectionModel.Name))
				editor.ConnectionModel.Name = "admin credential";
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

		// File > My default credentials: the user types them; a web entry set to use them opens with them.
		[Fact]
		public void MyDefaultCredentialsAreUsedByTheEntryThatUsesThem()
		{
			SelectNewSQLiteSource();
			InitializeMainWindow();
			var item = (global::Client.ToolStripMenuItem)App.MainMenuManager.MnuMyDefaultCredentials;
			WhileUserAnswers(TypesCredentials("ada", "l0velace"), () => item.PerformAction(item));

			var launched = OpenFromMenu.Launched(() => OpenFromMenu.Open(WebEntry(global::Client.Scaffolds.ConnectionModel.PersonalCredentialID)), "xdg-open");

			Assert.Equal("xdg-open\nhttps://intranet.example/login?u=ada&p=l0velace\n", launched);
		}
	}
}
