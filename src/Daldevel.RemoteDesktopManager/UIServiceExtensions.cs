using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager
{
	public static class UIServiceExtensions
	{
		/// <summary>A Yes/No question; <paramref name="defaultYes"/> makes Yes the default button.</summary>
		public static DialogResult ShowYesNoQuestionMessage(this IUIService uiService, string message, bool defaultYes)
		{
			return MessageBox.ShowYesNoQuestionMessage(message, defaultYes);
		}

		extension(IUIService uiService)
		{
			/// <summary>The message boxes of the service (UIService.Dialogs.ShowMessage): the service shows them itself.</summary>
			public IUIService Dialogs
			{
				get { return uiService; }
			}
		}

		/// <summary>Tells the message to the user when someone is there to read it; else writes it to the log.</summary>
		public static void UserInteractive(this IUIService uiService, string message)
		{
			if (System.Environment.UserInteractive)
			{
				uiService.ShowWarningMessage(message);
			}
			else
			{
				Kernel.LogService.LogSilentError(message);
			}
		}
	}
}
