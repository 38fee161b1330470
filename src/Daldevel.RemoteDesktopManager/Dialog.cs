using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public static class Dialog
	{
		public static void ShowOKDialog(string message)
		{
			var alert = new NSAlert { MessageText = message ?? string.Empty };
			alert.AddButton(UIResources.OK);
			alert.RunModal();
		}

		/// <summary>
		/// True when the user pressed OK.
		/// </summary>
		public static bool ShowOKCancelDialog(string message)
		{
			var alert = new NSAlert { MessageText = message ?? string.Empty };
			alert.AddButton(UIResources.OK);
			alert.AddButton(UIResources.butCancel);
			return alert.RunModal() == (int)NSAlertButtonReturn.First;
		}

		/// <summary>
		/// The text the user typed, or null when cancelled.
		/// </summary>
		public static string ShowInputTextDialog(string prompt, string defaultText, string title, NSWindow window)
		{
			var input = new NSTextField(new CGRect(0, 0, 300, 24)) { StringValue = defaultText ?? string.Empty };
			var alert = new NSAlert
			{
				MessageText = string.IsNullOrEmpty(title) ? prompt ?? string.Empty : title,
				InformativeText = string.IsNullOrEmpty(title) ? string.Empty : prompt ?? string.Empty,
				AccessoryView = input
			};
			alert.AddButton(UIResources.OK);
			alert.AddButton(UIResources.butCancel);

			return alert.RunModal() == (int)NSAlertButtonReturn.First ? input.StringValue : null;
		}
	}
}
