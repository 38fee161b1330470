namespace Daldevel.RemoteDesktopManager.Business
{
	public sealed class ProcessVirtual
	{
	}
}
