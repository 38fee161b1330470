namespace Daldevel.RemoteDesktopManager
{
	public static class ViewHelper
	{
		/// <summary>Warns the user (a missing or wrong value) and waits for OK.</summary>
		public static void ShowWarningMessageBox(string message)
		{
			Kernel.UIService.ShowWarningMessage(message);
		}
	}
}
