// OverrideMessageAction: the answer to "overwrite the existing entry?" asked while importing.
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
