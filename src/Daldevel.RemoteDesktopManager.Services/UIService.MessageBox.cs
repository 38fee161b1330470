using System.Windows.Forms;
using Client.Enums;

namespace Daldevel.RemoteDesktopManager.Services
{
    public partial class UIService
    {
        public void LoadOverrideCursor(string message)
        {
            WaitProgressWindowController.ShowWaitProgress(message);
        }

        public void RestoreOverrideCursor()
        {
            WaitProgressWindowController.HideWaitProgress();
        }

        /// <summary>A message with its title (the title above, the message below), over the given window when there is one.</summary>
        public void ShowMessageBox(string message, string title, Core.IWindow window)
        {
            if (window != null)
            {
                ShowMessage(string.IsNullOrEmpty(title) ? message : title + System.Environment.NewLine + message, window);
            }
            else if (string.IsNullOrEmpty(title))
            {
                ShowMessage(message);
            }
            else
            {
                ShowMessage(title, message);
            }
        }

        public DialogResult ShowMessageBox(string message, MessageDialogButtons buttons, MessageDialogIcon icon)
        {
            switch (buttons)
            {
                case MessageDialogButtons.YesNo:
                    return ShowYesNoQuestionMessage(message);
                case MessageDialogButtons.YesNoCancel:
                    return ShowYesNoCancelWarningMessage(message);
                case MessageDialogButtons.OkCancel:
                    return ShowConfirmationMessage(message) ? DialogResult.OK : DialogResult.Cancel;
            }

            switch (icon)
            {
                case MessageDialogIcon.Error:
                    ShowErrorMessage(message);
                    break;
                case MessageDialogIcon.Warning:
                    ShowWarningMessage(message);
                    break;
                default:
                    ShowMessage(message);
                    break;
            }

            return DialogResult.OK;
        }
    }
}
