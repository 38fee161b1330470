namespace Daldevel.RemoteDesktopManager
{
	public delegate void IpcExceptionHandler(object sender, RdpIpcException exception);
}
