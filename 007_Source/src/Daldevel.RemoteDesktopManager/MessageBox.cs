// Message boxes of the Mac client (not the WinForms one): information, warnings, errors, confirmations.
using System.Linq;
using System.Windows.Forms;
using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public static class MessageBox
	{
		public static void Show(string message)
		{
			ShowMessage(message);
		}

		/// <summary>
		/// A WinForms-like message box: the buttons asked for, in their usual order, the default one first.
		/// </summary>
		public static DialogResult Show(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			var results = GetResults(buttons);
			var first = defaultButton == MessageBoxDefaultButton.Button2 ? 1 : defaultButton == MessageBoxDefaultButton.Button3 ? 2 : 0;
			first = first < results.Length ? first : 0;

			var ordered = results.Skip(first).Concat(results.Take(first)).ToArray();
			var style = icon == MessageBoxIcon.Error ? NSAlertStyle.Critical : icon == MessageBoxIcon.Warning ? NSAlertStyle.Warning : NSAlertStyle.Informational;
			var text = string.IsNullOrEmpty(caption) ? message : caption;
			var informative = string.IsNullOrEmpty(caption) ? null : message;

			var index = DialogHelper.RunNSAlert(style, text, informative, null, ordered.Select(GetText).ToArray());

			return ordered[index];
		}

		public static void ShowMessage(string message)
		{
			DialogHelper.RunNSAlert(NSAlertStyle.Informational, message, null, null, new[] { UIResources.butOk });
		}

		public static void ShowWarning(string message)
		{
			ShowWarning(message, null);
		}

		public static void ShowWarning(string message, string details)
		{
			Warning(message, details, null);
		}

		public static void Warning(string message, string informativeText, NSWindow window)
		{
			DialogHelper.RunNSAlert(NSAlertStyle.Warning, message, informativeText, window, new[] { UIResources.butOk });
		}

		public static void Error(string message)
		{
			DialogHelper.RunNSAlert(NSAlertStyle.Critical, message, null, null, new[] { UIResources.butOk });
		}

		public static void ShowQuestion(string message)
		{
			DialogHelper.RunNSAlert(NSAlertStyle.Warning, message, null, null, new[] { UIResources.butOk });
		}

		/// <summary>
		/// A Yes/No question; true for Yes.
		/// </summary>
		public static bool Confirm(string message)
		{
			return DialogHelper.RunNSAlert(NSAlertStyle.Warning, message, null, null, new[] { UIResources.butYes, UIResources.butNo }) == 0;
		}

		private static DialogResult[] GetResults(MessageBoxButtons buttons)
		{
			switch (buttons)
			{
				case MessageBoxButtons.OKCancel:
					return new[] { DialogResult.OK, DialogResult.Cancel };
				case MessageBoxButtons.AbortRetryIgnore:
					return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
				case MessageBoxButtons.YesNoCancel:
					return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
				case MessageBoxButtons.YesNo:
					return new[] { DialogResult.Yes, DialogResult.No };
				case MessageBoxButtons.RetryCancel:
					return new[] { DialogResult.Retry, DialogResult.Cancel };
				default:
					return new[] { DialogResult.OK };
			}
		}

		private static string GetText(DialogResult result)
		{
			switch (result)
			{
				case DialogResult.Cancel:
					return UIResources.butCancel;
				case DialogResult.Yes:
					return UIResources.butYes;
				case DialogResult.No:
					return UIResources.butNo;
				case DialogResult.OK:
					return UIResources.butOk;
				default:
					return result.ToString();
			}
		}
	}

	/// <summary>
	/// The short message box of the settings pages.
	/// </summary>
	public static class MsgBoxHelper
	{
		public static void MessageBox(string message)
		{
			Daldevel.RemoteDesktopManager.MessageBox.ShowWarning(message);
		}
	}
}
