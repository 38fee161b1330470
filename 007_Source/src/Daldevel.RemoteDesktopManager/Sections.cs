// The sections of the batch edit of the general settings of entries: one tab each, listed in the outline on the left.
namespace Daldevel.RemoteDesktopManager
{
	public enum Sections
	{
		General,
		More,
		Security,
		Vpn,
		UserInterface,
		Events,
		Logs,
		Advanced,
	}
}
