namespace Daldevel.RemoteDesktopManager.Business
{
	public enum OverrideMessageAction
	{
		Cancel,
		Yes,
		YesToAll,
		No,
	}
}
