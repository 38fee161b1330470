using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client.Controls;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;
using UIResources = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// The entry menu's Edit on entries whose editors bind keys of their own (Wayk, email account), and its override
	// items: the user types in the editor or the override dialog, presses OK, and what was typed is kept.
	public class OverrideEditorTests : ProgramStateTest
	{
		// The entries are saved in a new selected SQLite data source and selected in the entry menu; the item of the menu is
		// chosen while the user acts in each modal shown.
		static void Choose(Func<SessionMenuManager, global::Client.ToolStripMenuItem> item, Action<ModalEventArgs> user, params Connection[] entries)
		{
			for (int i = 0; i < entries.Length; i++)
				entries[i].Name = "entry0" + (i + 1);
			ProgramServices.SelectNewSQLiteSource(entries);
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(DataSourceManager.DataSource.GetConnections()) };
			EventHandler<ModalEventArgs> handler = (sender, e) => user(e);
			ProgramServices.WhileUserAnswers(handler, () => item(menu).PerformAction(item(menu)));
		}

		static T Shown<T>(ModalEventArgs e) => Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<T>().FirstOrDefault();

		static void Ok(ModalEventArgs e) => e.Window.ContentView.Subviews.OfType<NSButton>().First(b => b.Title == Daldevel.RemoteDesktopManager.Properties.UIResources.butOk).PerformClick(null);

		// The port typed in a port field (the user presses Enter).
		internal static void TypePort(NSView view, int port, int index = 0)
		{
			var field = Descendants(view).OfType<NSTextField>().Where(f => f.PlaceholderString == UIResources.lblPort).ElementAt(index);
			field.IntValue = port;
			field.PerformClick(null);
		}

		// The Wayk editor: its friendly name, user name, the port typed in its port field (bound as "port") and the typed
		// password are saved.
		[Fact]
		public void WaykEditorSavesTheTypedValues()
		{
			var saved = EditorTests.Edit<WaykConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.Wayk, Host = "123456789" }, editor =>
			{
				Type(editor.View, UIResources.lblFriendlyName, "desk02");
				Type(editor.View, UIResources.lblUserName, "ada");
				TypePort(editor.View, 4489);
				Descendants(editor.View).OfType<RDMPasswordTextField>().First().StringValue = "W4yk!";
			});

			Assert.Equal("desk02:ada:4489:W4yk!", saved.Wayk.FriendlyName + ":" + saved.Wayk.Username + ":" + saved.Wayk.Port + ":" + saved.Wayk.Password);
		}

		// The email account: the port typed in the port field of the IMAP tab the user chose is the entry's IMAP port.
		[Fact]
		public void EmailEditorSavesTheTypedImapPort()
		{
			var email = new Connection { ConnectionType = ConnectionType.DataEntry };
			email.DataEntry.ConnectionTypes.Add(new DataEntryConnectionTypeInfo { DataEntryConnectionType = DataEntryConnectionType.Email });

			var saved = EditorTests.Edit<EmailDataEntrySettingsViewController>(email, editor =>
			{
				var tabs = Descendants(editor.View).OfType<NSTabView>().First();
				tabs.Select(tabs.Items.First(t => t.Label == Daldevel.RemoteDesktopManager.Properties.UIResources.gbIMAP));
				TypePort(tabs.Selected.View, 993);
			});

			Assert.Equal("993", saved.DataEntry.EmailIMAPPort);
		}

		// The user's override of an entry (Edit connection override) is an Enterprise feature: the free edition tells the
		// user so and shows no override editor.
		[Fact]
		public void OverrideEditIsRefusedInTheFreeEdition()
		{
			var shown = new List<string>();
			Choose(m => m.MnuEditConnectionOverride, e => shown.Add(e.Alert?.MessageText ?? e.Window.ContentView.GetType().Name),
				new Connection { ID = Guid.NewGuid(), ConnectionType = ConnectionType.SSHShell });

			Assert.Equal(new[] { "This feature is only available in the Enterprise edition." }, shown);
		}

		// Batch edit > local override on two SSH entries: the override dialog holds the override settings page of their type;
		// the host, user name and password the user types there are kept as this computer's override of each entry (the
		// password encrypted with the entry's ID).
		[Fact]
		public void BatchLocalOverrideSavesTheTypedOverride()
		{
			var entries = new[] { new Connection { ID = Guid.NewGuid(), ConnectionType = ConnectionType.SSHShell }, new Connection { ID = Guid.NewGuid(), ConnectionType = ConnectionType.SSHShell } };
			BaseOverrideController page = null;
			Choose(m => m.MnuBatchEditConnectionLocalOverride, e =>
			{
				page = Shown<BaseOverrideController>(e);
				foreach (var typed in new[] { (UIResources.lblHost, "ssh02.example"), (UIResources.lblUserName, "ada"), (UIResources.lblPassword, "S5h!") })
					Type(e.Window.ContentView, typed.Item1, typed.Item2);
				Ok(e);
			}, entries);

			Assert.IsType<PrivateKeyConnectionOverrideViewController>(page);
			var saved = SerializationManager.LoadObjectFromFile<List<BaseConnectionOverride>>(System.IO.Path.Combine(FileManager.LocalApplicationDirectory, "ConnectionLocalOverrides.xml"), false);
			Assert.Equal(new[] { "ssh02.example:ada:S5h!", "ssh02.example:ada:S5h!" }, entries.Select(entry => saved.Single(o => o.ConnectionID == entry.ID))
				.Select(o => o.Host + ":" + o.UserName + ":" + EncryptionManager.DecryptBasic(o.SafePassword, o.ConnectionID.ToString())));
		}
	}
}
