// UIServiceMessageBoxExtensions: the plain message box of the UI service, as the Windows-born callers ask for it
// (MessageBoxShow); the "metro" style they may ask for has no meaning on this client, so every box is the service's own.
namespace Daldevel.RemoteDesktopManager
{
	public static class UIServiceMessageBoxExtensions
	{
		/// <summary>Shows the message to the user and waits for OK.</summary>
		public static void MessageBoxShow(this IUIService uiService, string message, bool metroMode = true)
		{
			uiService.ShowMessage(message);
		}
	}
}
