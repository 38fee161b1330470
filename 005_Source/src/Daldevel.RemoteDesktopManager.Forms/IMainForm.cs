// IMainForm: the main window as the services and managers see it (UIService.FrmMain).
namespace Daldevel.RemoteDesktopManager.Forms
{
	public interface IMainForm
	{
	}
}
