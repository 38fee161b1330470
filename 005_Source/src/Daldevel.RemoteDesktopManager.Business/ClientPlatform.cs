// The platform a client application of the product family runs on, as it tells a server it talks to.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ClientPlatform
	{
		Windows,
		Mac,
		Linux,
		iOS,
		Android,
	}
}
