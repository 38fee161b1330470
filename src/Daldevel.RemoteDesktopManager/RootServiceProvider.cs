namespace Daldevel.RemoteDesktopManager
{
	public static class RootServiceProvider
	{
		/// <summary>The entries of the main window's navigation: the selection and the refresh.</summary>
		public static IConnectionSource ConnectionManager
		{
			get
			{
				var mainForm = Kernel.UIService != null ? Kernel.UIService.FrmMain : null;
				return mainForm != null ? mainForm.TreeSource : null;
			}
		}
	}
}
