namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class EmbeddedViewManager
	{
		/// <summary>
		/// The dashboard of the main window, set when the main window creates it.
		/// </summary>
		public static DashboardConnectionViewController FreEmbeddedDashboard { get; set; }
	}
}
