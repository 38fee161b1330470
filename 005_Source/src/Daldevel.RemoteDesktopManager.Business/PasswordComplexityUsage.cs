// Which password complexity an entry asks of its passwords: the data source's default, the one of its folder, its own
// (a template or custom rules), or none.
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
