namespace Daldevel.RemoteDesktopManager
{
	public static class MacMainWindow
	{
		/// <summary>True when the main window exists and is shown.</summary>
		public static bool IsVisible
		{
			get
			{
				var mainForm = App.FrmMain;
				return mainForm != null && mainForm.Window != null && mainForm.Window.IsVisible;
			}
		}
	}
}
