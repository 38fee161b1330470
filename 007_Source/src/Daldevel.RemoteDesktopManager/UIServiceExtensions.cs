// UIServiceExtensions: the UI service's Yes/No question with a chosen default button.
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
	}
}
