using System;
using System.IO;
using System.Reflection;
using AppKit;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using Xunit;

// The program's start and the dialogs share the one application and its main-thread queue.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RemoteDesktopManager.Tests
{
	public class StartTests
	{
		// The user answers Yes to the question whether to quit.
		internal static void AnswerYes(object sender, ModalEventArgs e)
		{
			var buttons = e.Alert?.Buttons ?? new NSButton[0];
			var yes = Array.FindIndex(buttons, b => b.Title == Daldevel.RemoteDesktopManager.Properties.UIResources.butYes);
			e.Result = yes >= 0 ? 1000 + yes : e.Result;
		}

		[Fact]
		public void ProgramStartsOnItsLocalDataSourceAndQuits()
		{
			var config = Path.Combine(Path.GetTempPath(), "rdm-start-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
			MainForm shown = null;
			var ready = false;
			var canAdd = false;
			MainThreadQueue.BeginInvoke(() =>
			{
				shown = MainForm.Instance;
				ready = ApplicationManager.AllPhasesInitialized;
				// the navigation's entry menu, as it is shown: its licence and its data source are ready
				var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = Daldevel.RemoteDesktopManager.App.FrmMain.Navigation };
				menu.SetControlStates();
				canAdd = menu.MnuAddEntry.Enabled;
				OptionManager.Options.PortGeneratorFrom = 4242;
				ActionManager.ExitApplication();
			});

			ProgramServices.WhileUserAnswers(AnswerYes, () => typeof(global::RemoteDesktopManager.Client).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] }));

			Assert.True(ready);
			Assert.True(canAdd);
			Assert.True(shown.Window.IsVisible);
			Assert.Equal(DataSourceStore.DefaultDataSourceName, DataSourceManager.DataSource.Name);
			Assert.True(File.Exists(Path.Combine(config, "RemoteDesktopManager", "DataSources.xml")));
			// the options saved when the program quits are there when it loads them at its next start
			OptionManager.Options.PortGeneratorFrom = 0;
			OptionManager.LoadOptions();
			Assert.Equal(4242, OptionManager.Options.PortGeneratorFrom);
		}
	}
}
