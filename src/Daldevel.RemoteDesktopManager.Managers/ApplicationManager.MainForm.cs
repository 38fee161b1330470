using Daldevel.RemoteDesktopManager.Forms;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ApplicationManager
	{
		private static bool allPhasesInitialized;

		/// <summary>
		/// The main window, once UIService.Initialize has created it.
		/// </summary>
		public static MainForm MainForm
		{
			get { return MainForm.Instance; }
		}

		/// <summary>
		/// Both start phases have run and the main window is shown.
		/// </summary>
		public static bool AllPhasesInitialized
		{
			get { return allPhasesInitialized; }
			set { allPhasesInitialized = value; }
		}

		/// <summary>
		/// This client is not the server's administration console.
		/// </summary>
		public static bool IsDVLSConsole
		{
			get { return false; }
		}
	}
}
