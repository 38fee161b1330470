// ViewHelper: the message boxes the settings pages show while checking what the user entered.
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
