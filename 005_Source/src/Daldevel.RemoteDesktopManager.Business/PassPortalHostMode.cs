// How a Passportal credential entry names its server: by its regional endpoint or by a full URL.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PassPortalHostMode
	{
		Endpoint,
		Url,
	}
}
