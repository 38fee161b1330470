using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	public interface IUserNotificationService : IService
	{
		void ShowStatusToolTip(string title, string message, IImage image);
	}
}
