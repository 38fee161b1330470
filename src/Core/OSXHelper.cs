using System.Windows.Forms;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Properties;

namespace Core
{
	public class OSXHelper
	{
		private static readonly OSXHelper instance = new OSXHelper();

		public static OSXHelper Instance
		{
			get { return instance; }
		}

		/// <summary>A Yes/No question; true for Yes. <paramref name="defaultYesButton"/> makes Yes the default button.</summary>
		public bool AlertConfirmationMessage(string message, NSWindow window, bool defaultYesButton)
		{
			return AlertConfirmationMessage(message, null, window, defaultYesButton);
		}

		public bool AlertConfirmationMessage(string message, string informativeText, NSWindow window, bool defaultYesButton)
		{
			var buttons = defaultYesButton ? new[] { UIResources.butYes, UIResources.butNo } : new[] { UIResources.butNo, UIResources.butYes };
			var index = DialogHelper.RunNSAlert(NSAlertStyle.Warning, message, informativeText, window, buttons);

			return defaultYesButton ? index == 0 : index == 1;
		}

		/// <summary>Yes, Yes to all, No or Cancel (Yes to all gives Retry; closing the alert gives Cancel).</summary>
		public DialogResult ShowConfirmationMessageWithButtonYesAll(string message)
		{
			var buttons = new[] { UIResources.butYes, UIResources.butYesToAll, UIResources.butNo, UIResources.butCancel };

			switch ((int)DialogHelper.RunNSAlert(NSAlertStyle.Warning, message, null, null, buttons))
			{
				case 0:
					return DialogResult.Yes;
				case 1:
					return DialogResult.Retry;
				case 2:
					return DialogResult.No;
				default:
					return DialogResult.Cancel;
			}
		}
	}
}
