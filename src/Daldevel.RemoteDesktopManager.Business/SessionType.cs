namespace Daldevel.RemoteDesktopManager.Business
{
	public enum SessionType
	{
		Public,
		Private,
		Invitation,
	}
}
