// PasswordComplexityTemplateUsage: which rules the password of a new user of the data source must follow: none, a
// password template of the data source, or the rules the data source settings hold themselves.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PasswordComplexityTemplateUsage
	{
		None,
		Template,
		Custom,
	}
}
