// TriStateBoolean: a yes/no setting of an entry that may also be left unset, so that the application's option applies.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum TriStateBoolean
	{
		Unset,
		True,
		False,
	}
}
