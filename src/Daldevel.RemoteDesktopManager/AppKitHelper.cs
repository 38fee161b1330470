using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	public static class AppKitHelper
	{
		/// <summary>Shows the message with an OK button; the title, when given, goes under it as the informative text.</summary>
		public static void ShowMessageBox(string message, string title, NSWindow window)
		{
			var alert = new NSAlert
			{
				MessageText = message ?? string.Empty,
				InformativeText = title ?? string.Empty,
			};
			alert.AddButton("OK");

			if (window != null)
			{
				alert.BeginSheetModalForWindow(window, response => { });
			}
			else
			{
				alert.RunModal();
			}
		}
	}
}
