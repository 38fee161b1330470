using System.Linq;
using System.Windows.Forms;
using AppKit;
using Core;
using Core.Graphics;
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

		public static void ShowWarningMessage(string message)
		{
			Warning(message, null, null);
		}

		public static void ShowWarningMessage(string message, string additionalInformation)
		{
			Warning(message, additionalInformation, null);
		}

		public static void ShowWarningMessage(string message, NSWindow window)
		{
			Warning(message, null, window);
		}

		public static DialogResult ShowYesNoCancelErrorMessage(string message)
		{
			return YesNoCancel(NSAlertStyle.Critical, null, message, UIResources.butYes, UIResources.butNo, UIResources.butCancel, null, null);
		}

		public static DialogResult ShowYesNoCancelWarningMessage(string message)
		{
			return YesNoCancel(NSAlertStyle.Warning, null, message, UIResources.butYes, UIResources.butNo, UIResources.butCancel, null, null);
		}

		public static DialogResult ShowYesNoCancelMessage(IImage largeImage, string message, string yesText, string noText, string cancelText, string informativeText)
		{
			return ShowYesNoCancelMessage(largeImage, message, yesText, noText, cancelText, informativeText, null);
		}

		/// <summary>
		/// A question with three answers (texts given by the caller), shown over <paramref name="window"/> when there is one.
		/// </summary>
		public static DialogResult ShowYesNoCancelMessage(IImage largeImage, string message, string yesText, string noText, string cancelText, string informativeText, IWindow window)
		{
			return YesNoCancel(NSAlertStyle.Informational, largeImage, message, yesText, noText, cancelText, informativeText, window != null ? window.ToNSWindow() : null);
		}

		/// <summary>
		/// A Yes/No question; <paramref name="defaultYes"/> makes Yes the default button.
		/// </summary>
		public static DialogResult ShowYesNoQuestionMessage(string message, bool defaultYes)
		{
			var buttons = defaultYes ? new[] { UIResources.butYes, UIResources.butNo } : new[] { UIResources.butNo, UIResources.butYes };
			var index = DialogHelper.RunNSAlert(NSAlertStyle.Warning, message, null, null, buttons);

			return buttons[index] == UIResources.butYes ? DialogResult.Yes : DialogResult.No;
		}

		private static DialogResult YesNoCancel(NSAlertStyle style, IImage image, string message, string yesText, string noText, string cancelText, string informativeText, NSWindow window)
		{
			var icon = image != null ? image.ToNSImage() : null;
			var index = DialogHelper.RunNSAlert(style, icon, message, informativeText, window, new[] { yesText ?? UIResources.butYes, noText ?? UIResources.butNo, cancelText ?? UIResources.butCancel });

			return index == 0 ? DialogResult.Yes : index == 1 ? DialogResult.No : DialogResult.Cancel;
		}

		internal static DialogResult[] GetResults(MessageBoxButtons buttons)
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

		internal static string GetText(DialogResult result)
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
