using System;
using AppKit;
using Core;
using CoreGraphics;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Client
{
	public static class ClientUIHelper
	{
		/// <summary>An alert with a text field (over <paramref name="window"/> when given); the text typed, or null when cancelled.</summary>
		public static string ShowTextFieldDialog(string title, string defaultValue, string informativeText, IWindow window)
		{
			using (var alert = new NSAlert())
			{
				var field = new NSTextField(new CGRect(0, 0, 300, 24)) { StringValue = defaultValue ?? string.Empty };

				alert.MessageText = title ?? string.Empty;
				alert.InformativeText = informativeText ?? string.Empty;
				alert.AccessoryView = field;
				alert.AddButton(UIResources.butOk);
				alert.AddButton(UIResources.butCancel);

				var response = alert.RunModal();

				return response == (nint)(long)NSAlertButtonReturn.First ? field.StringValue : null;
			}
		}

		/// <summary>A message that closes itself after <paramref name="seconds"/>; true when the user pressed OK before.</summary>
		public static bool ShowTimedMessage(string message, int seconds)
		{
			using (var alert = new NSAlert())
			{
				alert.MessageText = message ?? string.Empty;
				alert.AddButton(UIResources.butOk);

				var closed = false;
				var timer = NSTimer.CreateScheduledTimer(TimeSpan.FromSeconds(Math.Max(seconds, 0)), t =>
				{
					closed = true;
					NSApplication.SharedApplication.AbortModal();
				});
				NSRunLoop.Current.AddTimer(timer, NSRunLoopMode.Common);

				var response = alert.RunModal();
				timer.Invalidate();

				return !closed && response == (nint)(long)NSAlertButtonReturn.First;
			}
		}

		public static void ShowValidationMessage(string message)
		{
			DialogHelper.ShowValidationMessage(null, message);
		}
	}
}
