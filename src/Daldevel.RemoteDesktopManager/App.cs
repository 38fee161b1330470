using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using MainWindowController = global::RemoteDesktopManager.MainWindowController;

namespace Daldevel.RemoteDesktopManager
{
	public static partial class App
	{
		private static MainWindowController frmMain;
		private static int updateCount;
		private static int disableSetControlStatesCount;
		private static bool setControlStatesPending;

		/// <summary>
		/// Creates the main window (its menus, the navigation, the tabs and the dashboard) and opens the current data
		/// source, whose entries the window shows once it has loaded.
		/// </summary>
		public static void Initialize()
		{
			if (frmMain == null)
			{
				frmMain = new MainWindowController();
				MainFormCreated = true;
				DataSourceManager.SelectDataSource();
			}

			UIServiceInitialized = true;
		}

		public static MainWindowController FrmMain
		{
			get { return frmMain; }
		}

		public static MainMenuManager MainMenuManager
		{
			get { return (frmMain ?? MainForm.Instance as MainWindowController)?.MainMenuManager; }
		}

		/// <summary>
		/// The navigation as a tree: one root node, the data source. The Mac navigation lists no folder of another data
		/// source under it.
		/// </summary>
		public static ITreeList TreeViewRDM
		{
			get
			{
				var tree = new TreeList();
				tree.AppendNode(new object[] { DataSourceManager.DataSource?.Name ?? string.Empty }, null);
				return tree;
			}
		}

		public static bool AllPhasesInitialized
		{
			get { return ApplicationManager.AllPhasesInitialized; }
		}

		public static bool UIServiceInitialized { get; private set; }

		public static bool MainFormCreated { get; set; }

		public static bool MainFormReady { get; set; }

		public static bool DisablePromptGoOffline { get; set; }

		public static bool ShowGroupDetails
		{
			get { return OptionManager.Options.ShowDashboardSectionPane; }
		}

		public static bool IsMinimized
		{
			get { return frmMain?.Window != null && frmMain.Window.IsMiniaturized; }
		}

		public static ViewMode ViewMode
		{
			get { return MainWindowController.CurrentViewMode; }
			set { MainWindowController.CurrentViewMode = value; }
		}

		/// <summary>
		/// Menus refresh their states unless a batch of changes asked them to wait.
		/// </summary>
		public static bool SetControlStatesEnabled
		{
			get { return disableSetControlStatesCount == 0; }
		}

		/// <summary>
		/// Starts a batch of changes: the main window refreshes once, at the matching EndUpdate.
		/// </summary>
		public static void BeginUpdate()
		{
			updateCount++;
			if (frmMain != null)
			{
				frmMain.UseSilentRefresh = true;
			}
		}

		public static void EndUpdate(bool checkOnline)
		{
			if (updateCount > 0)
			{
				updateCount--;
			}

			if (updateCount == 0 && frmMain != null)
			{
				frmMain.UseSilentRefresh = false;
				frmMain.RefreshView(checkOnline);
			}
		}

		public static void DisableSetControlStates()
		{
			disableSetControlStatesCount++;
		}

		public static void EnableSetControlStates(bool shouldSetControlStates)
		{
			if (disableSetControlStatesCount > 0)
			{
				disableSetControlStatesCount--;
			}

			setControlStatesPending |= shouldSetControlStates;
			if (SetControlStatesEnabled && setControlStatesPending)
			{
				setControlStatesPending = false;
				frmMain?.SetControlStates();
			}
		}

		public static string GetAccessDeniedMessage(CanSaveResult result, bool includeMissingGroups)
		{
			return MsgResources.AccessDenied;
		}

		public static void HideWaitProgress()
		{
			WaitProgressWindowController.HideWaitProgress();
		}

		public static void RefreshView()
		{
			frmMain?.RefreshView(false);
		}

		/// <summary>
		/// After a change of language: the window title and the menus take the new strings.
		/// </summary>
		public static void ResetLabels()
		{
			if (frmMain == null)
			{
				return;
			}

			frmMain.RefreshSelectedDataSource();
			frmMain.SetControlStates();
		}

		public static bool RestoreApplication(IMainForm mainForm, bool forceMaximize)
		{
			return MainForm.RestoreMainForm(mainForm, forceMaximize);
		}
	}
}
