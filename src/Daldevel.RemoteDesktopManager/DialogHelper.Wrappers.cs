using Daldevel.RemoteDesktopManager.Business;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	public static partial class DialogHelper
	{
		public static void ShowPermissionError(CanSaveResult result)
		{
			UIHelper.ShowCanSaveReasonMessage(result);
		}

		/// <summary>Chooses folders, the panel opening in the directory given (when one is).</summary>
		public static void ShowOpenDirectoryPanel(bool allowsMultipleSelection, bool canCreateDirectories, System.Action<string[]> directoriesSelected, string directory, bool asynchronous)
		{
			ShowOpenPanel(null, allowsMultipleSelection, canCreateDirectories, true, false, directory, directoriesSelected, asynchronous);
		}
	}
}
