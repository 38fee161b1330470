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
