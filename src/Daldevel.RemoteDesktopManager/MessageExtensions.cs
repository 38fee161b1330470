using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	public static class MessageExtensions
	{
		/// <summary>Asks the question with Yes and No; true for Yes.</summary>
		public static bool AskYesNo(this string message)
		{
			return Client.UIHelper.ShowQuestion(message);
		}

		public static void ShowWarning(this string message)
		{
			UIService.ShowWarningMessage(message);
		}

		/// <summary>
		/// Asks the user to type a value for the label (the title of the prompt when <paramref name="title"/> is empty);
		/// null when the user cancels.
		/// </summary>
		public static string AskUserWithCancel(this string label, string title, string defaultValue, Core.IWindow window)
		{
			return UIService.ShowTextFieldDialog(string.IsNullOrEmpty(title) ? label : title, defaultValue, window);
		}
	}
}
