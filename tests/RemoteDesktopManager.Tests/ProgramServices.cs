using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	// The services as the program registers them at its start (Client.OnRegisterServices), for the tests that run a
	// job without running the whole start.
	static class ProgramServices
	{
		// The client made active as the program's start makes it, and its services registered.
		internal static void Register()
		{
			var client = new global::RemoteDesktopManager.Client();
			Daldevel.RemoteDesktopManager.Services.Application.ActiveClient = client;
			typeof(global::RemoteDesktopManager.Client).GetMethod("OnRegisterServices", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(client, null);
		}

		// Runs the action while `user` answers the dialogs, sheets and alerts it shows, as the user would.
		internal static void WhileUserAnswers(EventHandler<AppKit.ModalEventArgs> user, Action action)
		{
			AppKit.NSApplication.ModalShown += user;
			try
			{
				action();
			}
			finally
			{
				AppKit.NSApplication.ModalShown -= user;
			}
		}

		// Runs the program's main-thread queue here while `user` acts from another thread, as a user would.
		internal static void RunAsUser(Action user)
		{
			Register();
			System.Runtime.ExceptionServices.ExceptionDispatchInfo error = null;
			var thread = new System.Threading.Thread(() =>
			{
				try { user(); }
				catch (Exception e) { error = System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e); }
				finally { MainThreadQueue.Stop(); }
			});
			MainThreadQueue.BeginInvoke(thread.Start);
			MainThreadQueue.Run();
			thread.Join();
			error?.Throw();
		}

		// The user presses the shown button of that title in the dialog (at any depth of its views).
		internal static void Press(AppKit.ModalEventArgs e, string title) =>
			Descendants(e.Window.ContentView).OfType<AppKit.NSButton>().First(b => b.Title == title && !b.Hidden).PerformClick(null);

		// The user types the text into the field of that placeholder (at any depth of the view).
		internal static void Type(AppKit.NSView view, string placeholder, string text) =>
			Descendants(view).OfType<AppKit.NSTextField>().First(f => f.PlaceholderString == placeholder).TypeText(text);

		// The views inside a view, at every depth (where a test finds the controls and controllers of a dialog shown).
		internal static System.Collections.Generic.IEnumerable<AppKit.NSView> Descendants(AppKit.NSView view) =>
			view.Subviews.SelectMany(v => new[] { v }.Concat(Descendants(v)));

		// The client made active as the program's start makes it, in a fresh configuration folder; a new SQLite data
		// source holding the entries is selected as the program does.
		internal static SQLiteConnectionDataSource SelectNewSQLiteSource(params Connection[] entries)
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "rdm-entries-" + Guid.NewGuid().ToString("N")));
			Register();
			var source = new SQLiteConnectionDataSource { ID = Guid.NewGuid(), Name = "Entries", Database = Path.Combine(FileManager.DataSourceDefaultDirectory, "entries.db") };
			Assert.True(source.Initialize());
			foreach (var entry in entries)
				source.SaveConnection(entry);
			DataSourceManager.DataSource = source;
			DataSourceManager.SelectDataSource();
			return source;
		}
	}

	// A test that changes what the program holds for the whole process (the current data source, the main window, the
	// configuration and data folders) gives it back when it ends: the next test finds the program as it was.
	public abstract class ProgramStateTest : IDisposable
	{
		static readonly FieldInfo window = typeof(App).GetField("frmMain", BindingFlags.NonPublic | BindingFlags.Static);
		static readonly FieldInfo mainForm = typeof(MainForm).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
		readonly object[] previous = { DataSourceManager.DataSource, window.GetValue(null), mainForm.GetValue(null), Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), Environment.GetEnvironmentVariable("XDG_DATA_HOME") };

		// A new main window, made as the program's start makes it (an earlier test may have left one).
		protected static void InitializeMainWindow()
		{
			window.SetValue(null, null);
			App.Initialize();
		}

		public virtual void Dispose()
		{
			DataSourceManager.DataSource = (BaseConnectionDataSource)previous[0];
			window.SetValue(null, previous[1]);
			mainForm.SetValue(null, previous[2]);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", (string)previous[3]);
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", (string)previous[4]);
		}
	}

	// The entries the user selected in the navigation.
	sealed class Selection : IConnectionSourceMac
	{
		readonly Connection[] entries;
		public Selection(params Connection[] entries) { this.entries = entries; }
		public Connection CurrentConnection => entries[0];
		public Connection[] CurrentConnections => entries;
		public Connection[] CurrentConnectionsWithGroups => entries;
		public Connection CurrentConnectionWithGroup => entries[0];
		public Connection CurrentGroupConnection => null;
		public string CurrentGroup => entries[0].GroupMain;
		public bool IsGroupSelected => false;
		public bool IsConnectionRootSelected => false;
		public ConnectionRootType RootType => ConnectionRootType.Navigation;
		public Connection CurrentFocusedConnection => entries[0];
		public global::Client.Scaffolds.ConnectionModel ConnectionModel => null;
		public void BeginRename() { }
		public void NotifyCurrentConnectionListChanged() { }
		public void RefreshView(bool checkOnline = false) { }
		public void SelectConnection(Connection connection, bool extendSelection = false) { }
		public void SelectConnections(Connection[] connections) { }
		public void SelectGroup(string groupName, ConnectionRootType connectionRootType = ConnectionRootType.Navigation) { }
	}
}
