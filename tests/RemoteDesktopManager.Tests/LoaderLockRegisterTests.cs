using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;
using static RemoteDesktopManager.Tests.NavigationTests;
using MsgResources = Daldevel.RemoteDesktopManager.Properties.MsgResources;
using UIResources = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// The data source opened by the program's loader (the start, a switch, File > Refresh), the lock of the application and
	// the registration, from the program's menus.
	public class LoaderLockRegisterTests : ProgramStateTest
	{
		// The messages of the alerts shown while the action runs.
		internal static List<string> Alerts(Action action)
		{
			var messages = new List<string>();
			WhileUserAnswers((sender, e) => { if (e.Alert != null) messages.Add(e.Alert.MessageText); }, action);
			return messages;
		}

		// An XML data source on an encrypted file, with an entry; the user adds a second XML data source on that file with a
		// wrong master key: the loader's message, and the navigation no longer shows the first data source's entry.
		[Fact]
		public void ASecondXmlSourceWithAWrongMasterKeyGetsTheMessage()
		{
			var file = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N") + ".xml");
			DataSourceTests.CreateFillAndRestart<XmlConnectionDataSource>("Right key", new[] { (MsgResources.File, file), (UIResources.lblPassword, "right key") }, "web01.example");
			Assert.Contains("web01.example", Rows());

			var alerts = Alerts(() => DataSourceTests.Add<XmlConnectionDataSource>("Wrong key", (MsgResources.File, file), (UIResources.lblPassword, "wrong key")));

			Assert.Equal(new[] { "The key is wrong or the data is damaged." }, alerts);
			Assert.DoesNotContain("web01.example", Rows());
		}

		// The navigation shows db01; another program (its data source set up as this one) adds web01 to the SQLite file;
		// the user chooses File > Refresh: the navigation shows web01 too.
		[Fact]
		public void RefreshShowsAnEntryAddedOutsideTheProgram()
		{
			var source = SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "db01", ConnectionType = ConnectionType.RDPConfigured });
			InitializeMainWindow();
			Assert.Equal(new[] { "[]", "db01" }, Rows());

			var outside = new SQLiteConnectionDataSource { ID = source.ID, Name = source.Name, Database = source.Database };
			Assert.True(outside.Initialize());
			outside.SaveConnection(new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.RDPConfigured });

			var refresh = (global::Client.ToolStripMenuItem)App.MainMenuManager.MnuRefresh;
			refresh.PerformAction(refresh);
			Assert.Equal(new[] { "[]", "db01", "web01" }, Rows());
		}

		// The user chooses Help > Register in the Free edition: the free registration dialog; he types his email and presses
		// OK, and the program stays in the Free edition.
		[Fact]
		public void RegisterShowsTheFreeRegistrationDialog()
		{
			SelectNewSQLiteSource();
			InitializeMainWindow();
			var shown = new List<object>();

			var register = (global::Client.ToolStripMenuItem)App.MainMenuManager.MnuRegisterVersion;
			WhileUserAnswers((sender, e) =>
			{
				shown.Add(Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<global::Client.BaseViewController>().First());
				Type(e.Window.ContentView, UIResources.lblEmailAddress, "ada@example.org");
				Press(e, UIResources.butOk);
			}, () => register.PerformAction(register));

			Assert.IsType<RegistrationFreeOptionsViewController>(shown.Single());
			Assert.True(RegistrationManager.IsFreeEdition);
			Assert.False(RegistrationManager.IsEnterpriseEdition);
		}

		// File > Preferences > Security: the user chooses Application password and types it, with another confirmation:
		// Save (asked as he closes the window) is refused with the message; the confirmation typed again, Save keeps it.
		// After a restart he chooses File > Lock application: the main window goes and the menu items don't act. Back from
		// the Dock, he types a wrong password (refused with the message), then the right one: the main window is back.
		[Fact]
		public void ApplicationPasswordSetInThePreferencesLocksTheApplicationAfterARestart()
		{
			SelectNewSQLiteSource();
			OptionManager.LoadOptions();
			InitializeMainWindow();
			var preferences = (global::Client.ToolStripMenuItem)App.MainMenuManager.MnuOptions;
			preferences.PerformAction(preferences);
			var options = NSApplication.SharedApplication.Windows.Last(w => w.WindowController is OptionsWindowController);
			var page = MenuBarItemTests.SecurityPage(options).View;
			Descendants(page).OfType<NSButton>().First(b => b.Title == UIResources.lblApplicationPassword).PerformClick(null);
			Type(page, UIResources.lblApplicationPassword, "Right-pa55");
			var messages = new List<string>();
			foreach (var confirmation in new[] { "Right-pa56", "Right-pa55" })
			{
				Type(page, UIResources.lblConfirmApplicationPassword, confirmation);
				WhileUserAnswers((sender, e) =>
				{
					messages.Add(e.Alert.MessageText);
					e.Result = 1000 + Array.FindIndex(e.Alert.Buttons, b => b.Title == UIResources.SaveButtonLabel || b.Title == UIResources.butOk);
				}, () => options.PerformClose(null));
			}

			var save = string.Format(UIResources.PreferncesDiscardChangeMsg, UIResources.gbSecurity);
			Assert.Equal(new[] { save, MsgResources.TheApplicationMasterPasswordDoesNotMatch, save }, messages);
			Assert.False(options.IsVisible);
			typeof(ApplicationLock).GetField("_settings", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null); // read again from its file
			OptionManager.LoadOptions();
			InitializeMainWindow();
			try
			{
				var window = App.FrmMain.Window;
				window.MakeKeyAndOrderFront(null);
				var lockItem = (global::Client.ToolStripMenuItem)App.MainMenuManager.MnuLockApplication;
				App.FrmMain.SetControlStates(); // the menu's states, worked out again as the user opens it
				lockItem.PerformAction(lockItem);
				Assert.False(window.IsVisible);

				var typed = new Queue<string>(new[] { string.Empty, "wrong", "Right-pa55" });
				var alerts = new List<string>();
				EventHandler<ModalEventArgs> user = (sender, e) =>
				{
					if (e.Alert != null)
						alerts.Add(e.Alert.MessageText);
					else
					{
						Descendants(e.Window.ContentView).OfType<NSSecureTextField>().Single().StringValue = typed.Dequeue();
						Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.butOk);
					}
				};
				var dock = new global::RemoteDesktopManager.AppDelegate();
				var refresh = (global::Client.ToolStripMenuItem)App.MainMenuManager.MnuRefresh;
				WhileUserAnswers(user, () => refresh.PerformAction(refresh));
				Assert.False(window.IsVisible);
				WhileUserAnswers(user, () => dock.ApplicationShouldHandleReopen(NSApplication.SharedApplication, false));
				Assert.Equal(new[] { "Invalid password entered" }, alerts);
				Assert.False(window.IsVisible);

				WhileUserAnswers(user, () => dock.ApplicationShouldHandleReopen(NSApplication.SharedApplication, false));
				Assert.True(window.IsVisible);
				Assert.False(Kernel.LockService.IsLocked);
			}
			finally
			{
				Kernel.LockService.ClearApplicationLogon();
				ApplicationLock.IsLocked = false;
			}
		}

		// The program started as the user starts it, in that configuration folder (no main window left from an earlier
		// start, none closing), while `user` answers its dialogs and alerts; it runs until it is quit.
		static void Start(string config, EventHandler<ModalEventArgs> user)
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
			typeof(App).GetField("frmMain", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			ActionManager.CanClose = false; // as in a new process
			WhileUserAnswers(user, () => typeof(global::RemoteDesktopManager.Client).GetMethod("Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { new string[0] }));
		}

		// An entry in the local data source and an application password saved; at the next start the main window is not
		// shown and the password is asked: a wrong one is refused with the message and the window stays hidden; the right
		// one, asked again as the user clicks the Dock icon, shows the window with the entry.
		[Fact]
		public void AStartWithAnApplicationPasswordShowsNoEntryUntilItIsTyped()
		{
			var config = Path.Combine(Path.GetTempPath(), "rdm-lock-" + Guid.NewGuid().ToString("N"));
			Foundation.MainThreadQueue.BeginInvoke(() =>
			{
				DataSourceManager.DataSource.SaveConnection(new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.RDPConfigured });
				Kernel.LockService.SaveApplicationLogon("Right-pa55");
				ActionManager.ExitApplication();
			});
			Start(config, StartTests.AnswerYes);
			try
			{
				var typed = new Queue<string>(new[] { "wrong", "Right-pa55" });
				var alerts = new List<string>();
				var shown = new List<bool>();
				var rows = new string[0];
				using (new System.Threading.Timer(_ => Foundation.MainThreadQueue.BeginInvoke(() => ActionManager.ExitApplication()), null, 60000, -1)) // a start that asks nothing is quit
				Start(config, (sender, e) =>
				{
					if (e.Alert == null)
					{
						Descendants(e.Window.ContentView).OfType<NSSecureTextField>().Single().StringValue = typed.Count > 0 ? typed.Dequeue() : string.Empty;
						Press(e, UIResources.butOk);
						return;
					}
					if (e.Alert.Buttons.Any(b => b.Title == UIResources.butYes))
					{
						StartTests.AnswerYes(sender, e); // the question to quit, with the sessions of earlier tests open
						return;
					}
					alerts.Add(e.Alert.MessageText);
					if (alerts.Count == 1) // then the user clicks the Dock icon
						Foundation.MainThreadQueue.BeginInvoke(() =>
						{
							shown.Add(App.FrmMain.Window.IsVisible);
							new global::RemoteDesktopManager.AppDelegate().ApplicationShouldHandleReopen(NSApplication.SharedApplication, false);
							shown.Add(App.FrmMain.Window.IsVisible);
							rows = Rows();
							ActionManager.ExitApplication();
						});
				});

				Assert.Equal(new[] { "Invalid password entered" }, alerts);
				Assert.Equal(new[] { false, true }, shown);
				Assert.Contains("web01", rows);
			}
			finally
			{
				Kernel.LockService.ClearApplicationLogon();
				ApplicationLock.IsLocked = false;
				ActionManager.CanClose = false;
			}
		}
	}
}
