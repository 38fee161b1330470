namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PassPortalHostMode
	{
		Endpoint,
		Url,
	}
}
