namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PasswordComplexityUsage
	{
		Default,
		Inherited,
		Custom,
		None,
	}
}
