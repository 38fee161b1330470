using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class WindowService : IWindowService
	{
		public string ServiceName
		{
			get { return @"Window Service"; }
		}

		public object MainWindow
		{
			get { return ApplicationManager.MainForm; }
		}
	}
}
