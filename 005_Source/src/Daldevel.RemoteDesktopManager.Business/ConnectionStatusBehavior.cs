// ConnectionStatusBehavior: the statuses an entry may be in, as the advanced search offers them (the values of
// Connection.Status: the default status, or expired).
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ConnectionStatusBehavior
	{
		Default = ConnectionStatus.Default,
		Expire = ConnectionStatus.Expire,
	}
}
