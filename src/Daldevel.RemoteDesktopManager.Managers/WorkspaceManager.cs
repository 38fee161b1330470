using System;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class WorkspaceManager
	{
		private const string Extension = ".workspace";

		private static string Directory
		{
			get
			{
				var directory = Path.Combine(FileManager.CurrentDataSourceDirectory, "Workspaces");
				System.IO.Directory.CreateDirectory(directory);
				return directory;
			}
		}

		private static string GetFileName(string name)
		{
			var safe = string.Concat(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
			return Path.Combine(Directory, safe + Extension);
		}

		/// <summary>The names of the saved workspaces, sorted.</summary>
		public static string[] GetWorkspaceNames()
		{
			return System.IO.Directory.GetFiles(Directory, "*" + Extension)
				.Select(f => LoadWorkspace(f))
				.Where(w => w != null && !string.IsNullOrEmpty(w.Name))
				.Select(w => w.Name)
				.OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase)
				.ToArray();
		}

		public static Workspace GetWorkspace(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}

			var fileName = GetFileName(name);
			return File.Exists(fileName) ? LoadWorkspace(fileName) : null;
		}

		/// <summary>Saves the workspace under its name (replacing one of the same name); false when it has none or is invalid.</summary>
		public static bool SaveWorkspace(Workspace workspace)
		{
			if (workspace == null || string.IsNullOrEmpty(workspace.Name) || workspace.Root == null || !workspace.Root.IsValid())
			{
				return false;
			}

			try
			{
				SerializationManager.SaveObjectToFile(GetFileName(workspace.Name), workspace);
				return true;
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException)
			{
				LogManager.LogError(ex);
				return false;
			}
		}

		public static bool DeleteWorkspace(string name)
		{
			var fileName = GetFileName(name);
			if (!File.Exists(fileName))
			{
				return false;
			}

			File.Delete(fileName);
			return true;
		}

		/// <summary>
		/// Opens the entries of the workspace, area by area, and splits the tab area of the window as the workspace was.
		/// </summary>
		public static void ExecuteWorkspace(Workspace workspace)
		{
			if (workspace == null || workspace.Root == null)
			{
				return;
			}

			Execute(workspace.Root, null);
		}

		// The entries open in the area of the selected tab; the first one opened, when a split is asked, splits the tab area
		// around its tab, and the next ones open beside it in the new area.
		private static void Execute(WorkspaceSplitItem item, bool? split)
		{
			if (item == null)
			{
				return;
			}

			if (item.IsSplit)
			{
				Execute(item.First, split);
				Execute(item.Second, item.Vertical);
				return;
			}

			foreach (var id in item.ConnectionIDs ?? new Guid[0])
			{
				var connection = ConnectionManager.FindConnection(id.ToString());
				if (connection != null)
				{
					ActionManager.OpenConnection(connection);
					if (split != null)
					{
						EmbeddedViewManager.ActiveMdiHost?.SplitTabView(split.Value);
						split = null;
					}
				}
			}
		}

		private static Workspace LoadWorkspace(string fileName)
		{
			try
			{
				return SerializationManager.LoadObjectFromFile<Workspace>(fileName, false);
			}
			catch (Exception ex) when (ex is IOException || ex is InvalidOperationException)
			{
				LogManager.LogSilentError(ex);
				return null;
			}
		}
	}
}
