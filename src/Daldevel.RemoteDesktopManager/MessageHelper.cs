using System;
using System.Windows.Forms;
using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public static class MessageHelper
	{
		public static void ShowMessage(string message)
		{
			ShowMessage(message, (NSWindow)null);
		}

		public static void ShowMessage(string message, NSWindow window)
		{
			DialogHelper.RunNSAlert(NSAlertStyle.Informational, message, null, window, new[] { UIResources.butOk });
		}

		public static void ShowMessage(string message, string informativeText)
		{
			DialogHelper.RunNSAlert(NSAlertStyle.Informational, message, informativeText, null, new[] { UIResources.butOk });
		}

		/// <summary>
		/// Tells that an operation stopped (or ended) with the given message.
		/// </summary>
		public static void InformationCanceled(string message)
		{
			ShowMessage(message);
		}

		public static bool ShowError(string message)
		{
			return ShowError(message, null, null);
		}

		public static bool ShowError(string message, string informativeText)
		{
			return ShowError(message, informativeText, null);
		}

		/// <summary>
		/// Shows an error (as a sheet of <paramref name="window"/> when given); true once it was shown.
		/// </summary>
		public static bool ShowError(string message, string informativeText, NSWindow window)
		{
			DialogHelper.RunNSAlert(NSAlertStyle.Critical, message, informativeText, window, new[] { UIResources.butOk });
			return true;
		}

		public static bool ShowErrorDetail(Exception exception)
		{
			if (exception == null)
			{
				return false;
			}

			return ShowError(exception.Message, exception.ToString());
		}

		/// <summary>
		/// Tells that the subscription has expired; false: the operation that needed it does not go on.
		/// </summary>
		public static bool ShowExpiredSubscriptionMessage()
		{
			ShowError("Your subscription has expired.", "Renew your subscription to go on using this feature.");
			return false;
		}

		public static void ShowRDMOExpiredSubscriptionMessage(string message)
		{
			DialogHelper.RunNSAlert(NSAlertStyle.Warning, message, null, null, new[] { UIResources.butOk });
		}

		public static void ShowRDMOMessage(string message)
		{
			ShowMessage(message);
		}

		public static bool ShowOKCancelConfirmation(string message)
		{
			return ShowOKCancelWarning(message) == DialogResult.OK;
		}

		public static DialogResult ShowOKCancelWarning(string message)
		{
			var index = DialogHelper.RunNSAlert(NSAlertStyle.Warning, message, null, null, new[] { UIResources.butOk, UIResources.butCancel });

			return index == 0 ? DialogResult.OK : DialogResult.Cancel;
		}

		/// <summary>
		/// A question with two answers: the default button gives Yes, the alternate one No.
		/// </summary>
		public static DialogResult ShowQuestion(string message, string defaultButtonText, string alternateButtonText)
		{
			var index = DialogHelper.RunNSAlert(NSAlertStyle.Warning, message, null, null, new[] { defaultButtonText ?? UIResources.butYes, alternateButtonText ?? UIResources.butNo });

			return index == 0 ? DialogResult.Yes : DialogResult.No;
		}

		public static bool ShowRetryMessage(string message)
		{
			return ShowRetryMessage(message, true);
		}

		/// <summary>
		/// Asks whether to try again; <paramref name="defaultRetryButton"/> makes Retry the default button.
		/// </summary>
		public static bool ShowRetryMessage(string message, bool defaultRetryButton)
		{
			const string retry = "Retry";
			var buttons = defaultRetryButton ? new[] { retry, UIResources.butCancel } : new[] { UIResources.butCancel, retry };
			var index = DialogHelper.RunNSAlert(NSAlertStyle.Warning, message, null, null, buttons);

			return buttons[index] == retry;
		}

		/// <summary>
		/// Tells that the data source's schema does not match the program's.
		/// </summary>
		public static DialogResult ShowSchemaError(Exception exception)
		{
			var detail = exception == null ? null : exception.Message;
			var index = DialogHelper.RunNSAlert(NSAlertStyle.Critical, "The database schema is not valid for this version.", detail, null, new[] { UIResources.butOk, UIResources.butCancel });

			return index == 0 ? DialogResult.OK : DialogResult.Cancel;
		}
	}
}
