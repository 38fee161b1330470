namespace Daldevel.RemoteDesktopManager
{
	public enum VncSelectDisplayType
	{
		Default,
		Previous,
		Custom,
	}
}
