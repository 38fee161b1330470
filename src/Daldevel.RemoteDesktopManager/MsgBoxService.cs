using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	public static class MsgBoxService
	{
		/// <summary>Shows a warning message box with the message.</summary>
		public static void Warn(string message)
		{
			UIService.ShowWarningMessage(message);
		}
	}
}
