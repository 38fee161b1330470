using System;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ClipboardManager
	{
		/// <summary>
		/// Seconds a copied secret stays on the pasteboard.
		/// </summary>
		public const int SecureClearDelay = 10;

		private static readonly ExtendedPasteboard _pasteOnce = new ExtendedPasteboard();
		private static string _secureText;

		/// <summary>
		/// Copies the text; a secure copy is cleared after a few seconds.
		/// </summary>
		public static bool Copy(string text, bool secure = false)
		{
			if (string.IsNullOrEmpty(text))
				return false;

			return secure ? CopySecure(text) : Kernel.ClipboardService.Copy(text);
		}

		/// <summary>
		/// Copies a secret: to one paste when pasteOnce, else cleared from the pasteboard after a few seconds.
		/// </summary>
		public static bool CopySecure(string value, bool pasteOnce = false)
		{
			return CopySecure(new[] { value }, pasteOnce);
		}

		/// <summary>
		/// Copies secrets: one paste each, in order, when pasteOnce; else all on lines of their own, cleared after a few seconds.
		/// </summary>
		public static bool CopySecure(string[] values, bool pasteOnce)
		{
			if (values == null || values.All(string.IsNullOrEmpty))
				return false;

			if (pasteOnce)
			{
				_pasteOnce.SetPasteOnceClipboardData(values.Where(v => !string.IsNullOrEmpty(v)).ToArray(), SecureClearDelay);
				return true;
			}

			var text = string.Join(Environment.NewLine, values.Where(v => !string.IsNullOrEmpty(v)));
			if (!Kernel.ClipboardService.Copy(text))
				return false;

			_secureText = text;
			ThreadManager.Push(ClearSecureText, SecureClearDelay);
			return true;
		}

		public static bool SetText(string text)
		{
			return Kernel.ClipboardService.SetText(text);
		}

		private static void ClearSecureText()
		{
			// Only clear what we copied: the user may have copied something else since.
			var pasteboard = NSPasteboard.GeneralPasteboard;
			if (_secureText != null && pasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString) == _secureText)
			{
				pasteboard.ClearContents();
			}

			_secureText = null;
		}
	}
}
