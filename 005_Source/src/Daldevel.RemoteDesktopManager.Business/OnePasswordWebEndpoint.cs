// The 1Password service a web account lives on.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum OnePasswordWebEndpoint
	{
		OnePasswordCom,
		OnePasswordCa,
		OnePasswordEu,
	}
}
