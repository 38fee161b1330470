namespace Daldevel.RemoteDesktopManager
{
	public static class Messages
	{
		public static void ShowWarningMessage(string message)
		{
			MessageBox.ShowWarningMessage(message);
		}
	}
}
