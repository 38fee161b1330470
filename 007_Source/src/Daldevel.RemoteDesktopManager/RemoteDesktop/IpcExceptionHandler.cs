// IpcExceptionHandler: told when a call to the sandboxed FreeRDP helper process failed.
namespace Daldevel.RemoteDesktopManager
{
	public delegate void IpcExceptionHandler(object sender, RdpIpcException exception);
}
