// The web services a CyberArk vault (PVWA) is reached through: the legacy ones, or the REST API of version 11 and later.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum CyberArkApiVersion
	{
		Legacy,
		Api11,
	}
}
