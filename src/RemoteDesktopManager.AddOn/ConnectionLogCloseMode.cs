namespace RemoteDesktopManager.AddOn
{
	public enum ConnectionLogCloseMode
	{
		None,
		Automatic,
		Manual,
	}
}
