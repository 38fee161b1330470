// RemoteEngine: the engines of the remote-storage explorers shown in a tab.
namespace Daldevel.RemoteDesktopManager
{
	public enum RemoteEngine
	{
		DropBox,
	}
}
