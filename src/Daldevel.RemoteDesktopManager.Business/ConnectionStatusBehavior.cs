namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ConnectionStatusBehavior
	{
		Default = ConnectionStatus.Default,
		Expire = ConnectionStatus.Expire,
	}
}
