namespace Daldevel.RemoteDesktopManager.Business
{
	public enum TriStateBoolean
	{
		Unset,
		True,
		False,
	}
}
