// AlertHelper: the plain alerts of the settings views (a message with an OK button).
namespace Daldevel.RemoteDesktopManager
{
	public static class AlertHelper
	{
		public static void ShowMessage(string message)
		{
			Kernel.UIService.ShowMessage(message);
		}
	}
}
