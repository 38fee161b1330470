namespace Daldevel.RemoteDesktopManager
{
	public class MessageService
	{
		public static MessageService Instance { get; } = new MessageService();

		public void Information(string message)
		{
			Kernel.UIService.ShowMessage(message);
		}

		public void Warning(string message)
		{
			Kernel.UIService.ShowWarningMessage(message);
		}

		public void Error(string message)
		{
			Kernel.UIService.ShowErrorMessage(message);
		}
	}
}
