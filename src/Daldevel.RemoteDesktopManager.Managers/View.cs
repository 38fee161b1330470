using System.Windows.Forms;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Forms;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class View
	{
		public static MainForm MainForm
		{
			get { return App.FrmMain; }
		}

		public static void ErrorMsg(string message)
		{
			Kernel.UIService.ShowErrorMessage(message);
		}

		public static void InfoMsg(string message)
		{
			Kernel.UIService.ShowMessage(message);
		}

		/// <summary>
		/// Asks whether to go on (the title as the question, the message as its detail): OK to go on, Cancel to stop.
		/// </summary>
		public static DialogResult OptionalConsultationQuestion(string title, string message, IImage image)
		{
			return Kernel.UIService.ShowConfirmationMessage(title, message, null) ? DialogResult.OK : DialogResult.Cancel;
		}
	}
}
