using System;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;

namespace RemoteDesktopManager.Tests
{
	// Edit chosen in the entry menu on entries whose editors bind keys of their own (obfuscated or not in the model):
	// the user types in the type's editor, presses OK, and the saved entry carries the values.
	public class OverrideEditorTests : ProgramStateTest
	{
		// The entry, saved in a new selected SQLite data source, edited from the entry menu in its type's editor (T),
		// where the user acts before OK. The entry as saved.
		static Connection Edit<T>(Connection entry, Action<T> user) where T : BaseSettingsViewController
		{
			entry.ID = Guid.NewGuid();
			entry.Name = "entry01";
			var source = ProgramServices.SelectNewSQLiteSource(entry);
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(DataSourceManager.DataSource.GetConnections().Single()) };
			var shown = 0;
			EventHandler<ModalEventArgs> handler = (sender, e) =>
			{
				Assert.Null(e.Alert?.MessageText);
				user(Assert.IsType<T>(Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<BaseSettingsViewController>().First()));
				shown++;
				e.Window.ContentView.Subviews.OfType<NSButton>().First(b => b.Title == Daldevel.RemoteDesktopManager.Properties.UIResources.butOk).PerformClick(null);
			};
			NSApplication.ModalShown += handler;
			try
			{
				menu.MnuEditConnection.PerformAction(menu.MnuEditConnection);
			}
			finally
			{
				NSApplication.ModalShown -= handler;
			}

			Assert.Equal(1, shown);
			var reopened = new SQLiteConnectionDataSource { ID = source.ID, Name = source.Name, Database = source.Database };
			Assert.True(reopened.Initialize());
			return reopened.GetConnections().Single();
		}

		static string Typed(NSView view, string text) => Descendants(view).OfType<global::Client.Controls.RDMPasswordTextField>().First().StringValue = text;

		// The Wayk editor: its friendly name, user name, the port typed in its port field (bound as "port") and the typed
		// password are saved.
		[Fact]
		public void WaykEditorSavesTheTypedValues()
		{
			var saved = Edit<WaykConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.Wayk, Host = "123456789" }, editor =>
			{
				editor.FriendlyName = "desk02";
				editor.Username = "ada";
				var port = Descendants(editor.View).OfType<global::Client.Controls.PortSelectorView>().First().Subviews.OfType<NSTextField>().First();
				port.IntValue = 4489;
				port.PerformClick(null);
				Typed(editor.View, "W4yk!");
			});

			Assert.Equal("desk02:ada:4489:W4yk!", saved.Wayk.FriendlyName + ":" + saved.Wayk.Username + ":" + saved.Wayk.Port + ":" + saved.Wayk.Password);
		}

		// The email account: the port typed in the port field of the IMAP tab the user chose is the entry's IMAP port.
		[Fact]
		public void EmailEditorSavesTheTypedImapPort()
		{
			var email = new Connection { ConnectionType = ConnectionType.DataEntry };
			email.DataEntry.ConnectionTypes.Add(new DataEntryConnectionTypeInfo { DataEntryConnectionType = DataEntryConnectionType.Email });

			var saved = Edit<EmailDataEntrySettingsViewController>(email, editor =>
			{
				var tabs = Descendants(editor.View).OfType<NSTabView>().First();
				tabs.Select(tabs.Items.First(t => t.Label == Daldevel.RemoteDesktopManager.Properties.UIResources.gbIMAP));
				var port = Descendants(tabs.Selected.View).OfType<global::Client.Controls.PortSelectorView>().First().Subviews.OfType<NSTextField>().First();
				port.IntValue = 993;
				port.PerformClick(null);
			});

			Assert.Equal("993", saved.DataEntry.EmailIMAPPort);
		}

		// The user's override of an entry (Edit connection override in the entry menu) is an Enterprise feature: the free
		// edition tells the user so and shows no override editor.
		[Fact]
		public void OverrideEditIsRefusedInTheFreeEdition()
		{
			ProgramServices.SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "entry01", ConnectionType = ConnectionType.SSHShell });
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(DataSourceManager.DataSource.GetConnections().Single()) };
			var shown = new System.Collections.Generic.List<string>();
			EventHandler<ModalEventArgs> handler = (sender, e) => shown.Add(e.Alert?.MessageText ?? e.Window.ContentView.GetType().Name);
			NSApplication.ModalShown += handler;
			try
			{
				menu.MnuEditConnectionOverride.PerformAction(menu.MnuEditConnectionOverride);
			}
			finally
			{
				NSApplication.ModalShown -= handler;
			}

			Assert.Equal(new[] { "This feature is only available in the Enterprise edition." }, shown);
		}

		// Batch edit > local override chosen in the entry menu on an SSH entry: the override dialog holds the override
		// settings page of the entry's type; the host, user name and password the user types there are kept as this
		// computer's override of the entry (the password encrypted with the entry's ID).
		[Fact]
		public void BatchLocalOverrideSavesTheTypedOverride()
		{
			var entry = new Connection { ID = Guid.NewGuid(), Name = "entry01", ConnectionType = ConnectionType.SSHShell };
			ProgramServices.SelectNewSQLiteSource(entry);
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(DataSourceManager.DataSource.GetConnections().Single()) };
			BaseOverrideController page = null;
			EventHandler<ModalEventArgs> handler = (sender, e) =>
			{
				var dialog = Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<ConnectionOverrideViewController>().First();
				page = Descendants(dialog.View).Select(v => v.NextResponder).OfType<BaseOverrideController>().FirstOrDefault();
				foreach (var typed in new[] { "host:ssh02.example", "userName:ada", "password:S5h!" })
					dialog.SetValueForKey(new Foundation.NSString(typed.Split(':')[1]), new Foundation.NSString(typed.Split(':')[0]));
				e.Window.ContentView.Subviews.OfType<NSButton>().First(b => b.Title == Daldevel.RemoteDesktopManager.Properties.UIResources.butOk).PerformClick(null);
			};
			NSApplication.ModalShown += handler;
			try
			{
				menu.MnuBatchEditConnectionLocalOverride.PerformAction(menu.MnuBatchEditConnectionLocalOverride);
			}
			finally
			{
				NSApplication.ModalShown -= handler;
			}

			Assert.IsType<PrivateKeyConnectionOverrideViewController>(page);
			var saved = SerializationManager.LoadObjectFromFile<System.Collections.Generic.List<BaseConnectionOverride>>(System.IO.Path.Combine(FileManager.LocalApplicationDirectory, "ConnectionLocalOverrides.xml"), false).Single(o => o.ConnectionID == entry.ID);
			Assert.Equal("ssh02.example:ada:S5h!", saved.Host + ":" + saved.UserName + ":" + EncryptionManager.DecryptBasic(saved.SafePassword, entry.ID.ToString()));
		}
	}
}
