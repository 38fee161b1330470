// Which application of the product family a client is, as it tells a server it talks to.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ClientApplication
	{
		RemoteDesktopManager,
		Agent,
		Console,
		Hub,
	}
}
