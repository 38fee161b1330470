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
