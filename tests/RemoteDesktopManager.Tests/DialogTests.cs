using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AppKit;
using Client.Controls;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;
using UIResources = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// The dialogs the program's UI service shows, answered by the user: each call returns what the user gave.
	public class DialogTests
	{
		public DialogTests()
		{
			ProgramServices.Register();
		}

		static Daldevel.RemoteDesktopManager.Services.UIService UI => (Daldevel.RemoteDesktopManager.Services.UIService)Kernel.UIService;

		// The dialog's controller of type T, found among the dialog's views.
		static T Shown<T>(ModalEventArgs e) => Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<T>().First();

		// Runs the call while the user answers each dialog shown; a dialog (not an alert) is then closed with OK.
		static TResult AsUser<TResult>(Func<TResult> call, Action<ModalEventArgs> user)
		{
			EventHandler<ModalEventArgs> handler = (sender, e) =>
			{
				user(e);
				if (e.Alert == null)
					e.Window.ContentView.Subviews.OfType<NSButton>().First(b => b.Title == Daldevel.RemoteDesktopManager.Properties.UIResources.butOk && !b.Hidden).PerformClick(null);
			};
			NSApplication.ModalShown += handler;
			try
			{
				return call();
			}
			finally
			{
				NSApplication.ModalShown -= handler;
			}
		}

		// The list picker (the vault accounts, templates and alternate hosts are picked in it): OK without a row is
		// refused; the row the user then selects in its table.
		[Fact]
		public void ListPickerReturnsTheChosenRow()
		{
			var chosen = AsUser(
				() => Kernel.UIService.ShowSelectFromStringList("LastPass", string.Empty, new[] { "mail\\ada", "bank\\ada" }),
				e =>
				{
					Press(e, UIResources.butOk);
					Descendants(e.Window.ContentView).OfType<NSTableView>().Single().SelectRow(1, false);
				});

			Assert.Equal("bank\\ada", chosen);
		}

		// The login dialogs: what the user typed in their fields.
		[Fact]
		public void LoginsReturnWhatTheUserTyped()
		{
			var mySql = AsUser(
				() => Kernel.UIService.ShowMySQLLogin("rdm", true, "rdm_tests"),
				e => { Type(e.Window.ContentView, UIResources.lblUserName, "admin"); Type(e.Window.ContentView, UIResources.lblPassword, "My5ql!"); });
			var sqlite = AsUser(
				() => Kernel.UIService.ShowSQLiteLogin(null),
				e => Type(e.Window.ContentView, UIResources.lblPassword, "Sq1ite!"));

			Assert.False(mySql.Cancel);
			Assert.Equal("admin:My5ql!", mySql.UserName + ":" + new System.Net.NetworkCredential(string.Empty, mySql.Password).Password);
			Assert.False(sqlite.Cancel);
			Assert.Equal("Sq1ite!", sqlite.Password);
			Assert.True(Kernel.UIService.ShowMySQLLogin("rdm", true, "rdm_tests").Cancel);
			Assert.True(Kernel.UIService.ShowSQLiteLogin(null).Cancel);
		}

		// The master key typed in the password field of the XML data source's prompt.
		[Fact]
		public void MasterKeyPromptReturnsTheTypedKey()
		{
			var result = AsUser(
				() => UI.ShowXmlMasteyKeyLogin(),
				e => Descendants(Shown<XmlDataSourceMasterKeyViewController>(e).View).OfType<RDMPasswordTextField>().First().StringValue = "Mast3r-key");

			Assert.False(result.Canceled);
			Assert.Equal("Mast3r-key", result.MasterKey);
		}

		// The code of the authenticator app typed in the two-factor prompt, and its Trust this device box ticked.
		[Fact]
		public void TwoFactorPromptReturnsTheCode()
		{
			var result = AsUser(
				() => UI.ShowGoogleAuthenticatorLogin("rdm@example.org"),
				e => { Type(e.Window.ContentView, UIResources.lblTwoFactorCode, "123456"); Press(e, UIResources.lblTrustThisDevice); });

			Assert.False(result.Canceled);
			Assert.Equal("123456", result.Key);
			Assert.True(result.TrustThisDevice);
		}

		// The password asked for by the CyberArk AIM credential.
		[Fact]
		public void PasswordPromptReturnsWhatTheUserTyped()
		{
			var result = AsUser(
				() => UI.PromptCyberArkAIMPassword(),
				e => Type(e.Window.ContentView, UIResources.lblPassword, "Pa55word"));

			Assert.Equal("Pa55word", result.Result);
		}

		// A question answered with its second button, and one of three answered with the third.
		[Fact]
		public void MessagesReturnTheChosenButton()
		{
			var question = AsUser(() => UI.ShowQuestionMessage("Replace?", "Replace", "Keep"), e => e.Result = 1001);
			var three = AsUser(() => Kernel.UIService.ShowYesNoCancelMessage(null, "Save changes?", "Save", "Discard"), e => e.Result = 1002);

			Assert.Equal(DialogResult.No, question);
			Assert.Equal(DialogResult.Cancel, three);
		}

		// The offline changes to send once the data source is back online, listed by name and accepted with OK.
		[Fact]
		public void SyncOfflineChangesListsTheChanges()
		{
			var change = new OfflineChange { Offline = new Connection { Name = "Web", OfflineAction = OfflineAction.Edit } };
			string[] columns = null;
			var accepted = AsUser(
				() => UI.ShowSyncOfflineChanges(new List<OfflineChange> { change }, false),
				e => columns = Descendants(e.Window.ContentView).OfType<NSTableView>().Single().TableColumns().Select(c => c.Title).ToArray());

			Assert.True(accepted);
			Assert.Contains(UIResources.gbName, columns);
		}
	}
}
