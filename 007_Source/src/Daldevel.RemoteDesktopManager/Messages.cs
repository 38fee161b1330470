// Message boxes of the Mac client under the name the tool dialogs (port generator...) use.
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
