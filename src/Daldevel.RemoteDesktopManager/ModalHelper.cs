using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager
{
	public static class ModalHelper
	{
		/// <summary>Asks a Yes/No question (Yes as the default button); true for Yes.</summary>
		public static bool Question(string message)
		{
			return MessageBox.ShowYesNoQuestionMessage(message, true) == DialogResult.Yes;
		}
	}
}
