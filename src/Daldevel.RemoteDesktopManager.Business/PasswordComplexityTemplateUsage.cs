namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PasswordComplexityTemplateUsage
	{
		None,
		Template,
		Custom,
	}
}
