namespace Daldevel.RemoteDesktopManager.Business
{
	public enum RDPVersion
	{
		Legacy,
	}
}
