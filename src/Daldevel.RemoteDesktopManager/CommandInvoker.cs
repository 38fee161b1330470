using System.Linq;
using System.Windows.Forms;
using AppKit;
using Core;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public class CommandInvoker
	{
		/// <summary>Shows the message; false: the action that needed more stops there.</summary>
		public bool Invoke(string message)
		{
			Kernel.UIService.ShowMessage(message);
			return false;
		}

		/// <summary>Asks a Yes/No question; defaultYes makes Yes the default button.</summary>
		public DialogResult Invoke(string question, bool defaultYes)
		{
			return DialogHelper.ShowMessage(question, defaultYes);
		}

		/// <summary>Asks a Yes/No question over the window (the main window when null); true for Yes.</summary>
		public bool Invoke(string question, IWindow window, bool defaultYes)
		{
			return Kernel.UIService.ShowConfirmationMessage(question, window, defaultYes);
		}

		/// <summary>Tells why the entry can't be saved (when it can't).</summary>
		public void Invoke(CanSaveResult canSaveResult)
		{
			if (canSaveResult != null && !canSaveResult.Result)
			{
				AppShell.ShowSaveError(canSaveResult);
			}
		}

		/// <summary>
		/// Asks a question with up to three answers: the first gives Yes, the second No, the third Cancel.
		/// The image and a fourth empty answer are what the Windows dialog shows; empty answers are left out.
		/// </summary>
		public DialogResult Invoke(IImage image, string message, string firstButton, string secondButton, string thirdButton, string fourthButton)
		{
			var given = new[] { firstButton, secondButton, thirdButton, fourthButton };
			var buttons = given.Where(b => !string.IsNullOrEmpty(b)).ToArray();
			var results = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel, DialogResult.Ignore }.Where((r, i) => !string.IsNullOrEmpty(given[i])).ToArray();
			var index = (int)DialogHelper.RunAlert(NSAlertStyle.Informational, message, buttons.ElementAtOrDefault(0), buttons.ElementAtOrDefault(1), buttons.ElementAtOrDefault(2), buttons.Skip(3).ToArray());

			return index >= 0 && index < buttons.Length ? results[index] : DialogResult.Cancel;
		}
	}
}
