// IClipboardService: the service interface that ClipboardService implements and callers reach through Kernel.ClipboardService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IClipboardService : IService
	{
	}
}
