using System.Windows.Forms;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	public static class KernelAlert
	{
		/// <summary>
		/// Tells the user something (a field that is required...).
		/// </summary>
		public static void Message(string message)
		{
			UIService.ShowMessage(message);
		}

		/// <summary>
		/// Asks the user a yes/no question; Yes or No as the user answered.
		/// </summary>
		public static DialogResult MessageEx(string message, bool defaultYesButton)
		{
			return UIService.ShowConfirmationMessage(message, defaultYesButton) ? DialogResult.Yes : DialogResult.No;
		}
	}
}
