using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	public static class CommonDialogs
	{
		/// <summary>Warns the user about a value, with an explanation when given, as a sheet of <paramref name="window"/> (or alone).</summary>
		public static void DisplayValidationMessage(string message, string informativeText, NSWindow window)
		{
			var alert = new NSAlert();
			{
				alert.AlertStyle = NSAlertStyle.Warning;
				alert.MessageText = message ?? string.Empty;
				alert.InformativeText = informativeText ?? string.Empty;
				if (window != null)
				{
					alert.BeginSheetForResponse(window, result => alert.Dispose());
				}
				else
				{
					alert.RunModal();
					alert.Dispose();
				}
			}
		}
	}
}
