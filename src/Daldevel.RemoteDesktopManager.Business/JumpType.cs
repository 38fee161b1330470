namespace Daldevel.RemoteDesktopManager.Business
{
	public enum JumpType
	{
		None,
		Inherited,
		ConnectionID,
	}
}
