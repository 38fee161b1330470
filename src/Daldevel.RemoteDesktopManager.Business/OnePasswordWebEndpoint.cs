namespace Daldevel.RemoteDesktopManager.Business
{
	public enum OnePasswordWebEndpoint
	{
		OnePasswordCom,
		OnePasswordCa,
		OnePasswordEu,
	}
}
