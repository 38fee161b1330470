using System;

namespace Daldevel.RemoteDesktopManager
{
	public static class MessageBoxUtility
	{
		/// <summary>A Yes/No question; true for Yes.</summary>
		public static bool Confirm(string message)
		{
			return MessageBox.Confirm(message);
		}

		/// <summary>Runs the confirmed task while the wait window shows <paramref name="message"/>.</summary>
		public static void DoWithConfirmation(string message, Action action)
		{
			if (action == null)
			{
				return;
			}

			Kernel.UIService.ShowWaitProgress(message, action);
		}

		public static void ShowMessage(string message)
		{
			MessageBox.ShowMessage(message);
		}

		public static void ShowError(string message)
		{
			MessageBox.Error(message);
		}
	}
}
