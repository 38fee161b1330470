namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class RemoteCommandConnection
	{
	}
}
