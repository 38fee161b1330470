// RemoteCommandConnection: the settings of a command run on a computer from the program (the inventory script of the
// "My inventory" report); the report of the local computer takes them empty.
namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class RemoteCommandConnection
	{
	}
}
