using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager
{
	public static class MessageBoxHelper
	{
		public static void Info(string message)
		{
			Kernel.UIService.ShowMessage(message);
		}

		public static void Warning(string message)
		{
			Kernel.UIService.ShowWarningMessage(message);
		}

		/// <summary>Asks the question; true when the user answers yes.</summary>
		public static bool Prompt(string message)
		{
			return Prompt(message, true) == DialogResult.Yes;
		}

		/// <summary>Asks the question with Yes or No as the default button.</summary>
		public static DialogResult Prompt(string message, bool defaultYes)
		{
			return DialogHelper.ShowMessage(message, defaultYes);
		}
	}
}
