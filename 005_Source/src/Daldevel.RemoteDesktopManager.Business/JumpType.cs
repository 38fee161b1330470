// How an entry finds the jump host its session goes through: none, the one its folders give, or the entry it names.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum JumpType
	{
		None,
		Inherited,
		ConnectionID,
	}
}
