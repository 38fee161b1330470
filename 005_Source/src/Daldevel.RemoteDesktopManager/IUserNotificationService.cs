// IUserNotificationService: the service interface that UserNotificationService implements and callers reach through Kernel.UserNotificationService.
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	public interface IUserNotificationService : IService
	{
		void ShowStatusToolTip(string title, string message, IImage image);
	}
}
