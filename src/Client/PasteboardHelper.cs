using System.Collections.Generic;
using AppKit;
using Foundation;

namespace Client
{
	public static class PasteboardHelper
	{
		public delegate void PasteboardDelegate(string text);

		private const double PollInterval = 500;

		private static readonly object sync = new object();
		private static readonly List<PasteboardDelegate> callbacks = new List<PasteboardDelegate>();
		private static System.Timers.Timer timer;
		private static nint lastChangeCount = -1;

		/// <summary>The text on the general pasteboard; null when it holds none.</summary>
		public static string PasteboardContent
		{
			get
			{
				string text = null;
				NSApplication.SharedApplication.InvokeOnMainThread(() =>
				{
					var pasteboard = NSPasteboard.GeneralPasteboard;
					text = pasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString) ?? pasteboard.GetStringForType(NSPasteboard.NSStringType);
				});
				return text;
			}
		}

		public static void RegisterCallback(PasteboardDelegate callback)
		{
			if (callback == null)
				return;

			lock (sync)
			{
				callbacks.Add(callback);
				if (timer == null)
				{
					lastChangeCount = NSPasteboard.GeneralPasteboard.ChangeCount;
					timer = new System.Timers.Timer(PollInterval) { AutoReset = true };
					timer.Elapsed += (sender, e) => CheckPasteboard();
					timer.Start();
				}
			}
		}

		public static void UnregisterCallback(PasteboardDelegate callback)
		{
			lock (sync)
			{
				callbacks.Remove(callback);
				if (callbacks.Count == 0 && timer != null)
				{
					timer.Stop();
					timer.Dispose();
					timer = null;
				}
			}
		}

		private static void CheckPasteboard()
		{
			PasteboardDelegate[] toCall;
			lock (sync)
			{
				var changeCount = NSPasteboard.GeneralPasteboard.ChangeCount;
				if (changeCount == lastChangeCount)
					return;

				lastChangeCount = changeCount;
				toCall = callbacks.ToArray();
			}

			var content = PasteboardContent;
			foreach (var callback in toCall)
				callback(content);
		}
	}
}
