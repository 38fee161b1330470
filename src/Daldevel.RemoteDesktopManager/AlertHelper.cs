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
