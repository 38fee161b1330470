namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PSCredentialSourceMode
	{
		Default = 0,
		Inline = 1,
	}
}
