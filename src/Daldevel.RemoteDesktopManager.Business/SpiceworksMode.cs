namespace Daldevel.RemoteDesktopManager.Business
{
	public enum SpiceworksMode
	{
		Account,
		Device,
		Group,
		Vnc,
	}
}
