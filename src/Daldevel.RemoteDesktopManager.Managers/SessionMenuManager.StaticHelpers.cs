using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial class SessionMenuManager
	{
		/// <summary>
		/// The user picks, among the entries an import read (from a CSV file when an importer is given), those to add.
		/// </summary>
		public static bool SelectImportSessionList(IToolStripMenuItem toolStripMenuImportItem, Connection[] connections, Business.Importers.CsvPasswordImporter importer = null)
		{
			return SelectImportSessionList(toolStripMenuImportItem, connections, null, null, null);
		}

		public static void SetToolbarItemsVisibility()
		{
			var mainForm = MainForm.Instance;
			if (mainForm != null)
			{
				mainForm.SetToolbarItemsVisibility();
			}
		}
	}
}
