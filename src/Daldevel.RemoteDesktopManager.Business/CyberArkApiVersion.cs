namespace Daldevel.RemoteDesktopManager.Business
{
	public enum CyberArkApiVersion
	{
		Legacy,
		Api11,
	}
}
