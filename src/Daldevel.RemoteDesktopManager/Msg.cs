using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public static class Msg
	{
		public static bool ShowError(string message)
		{
			return MessageHelper.ShowError(message);
		}

		/// <summary>
		/// Asks a Yes/No question: Yes when the user accepts, No else.
		/// </summary>
		public static DialogResult Question(string message)
		{
			return MessageHelper.ShowQuestion(message, MsgResources.Yes, MsgResources.No);
		}
	}
}
