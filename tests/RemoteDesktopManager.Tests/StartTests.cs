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
		[Fact]
		public void ProgramStartsOnItsLocalDataSourceAndQuits()
		{
			var config = Path.Combine(Path.GetTempPath(), "rdm-start-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
			MainForm shown = null;
			MainThreadQueue.BeginInvoke(() =>
			{
				shown = MainForm.Instance;
				NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication);
			});

			typeof(global::RemoteDesktopManager.Client).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });

			Assert.NotNull(shown);
			Assert.True(shown.Window.IsVisible);
			Assert.Equal(DataSourceStore.DefaultDataSourceName, DataSourceManager.DataSource.Name);
			Assert.True(File.Exists(Path.Combine(config, "RemoteDesktopManager", "DataSources.xml")));
		}
	}
}
