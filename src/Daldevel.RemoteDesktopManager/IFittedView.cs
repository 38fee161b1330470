namespace Daldevel.RemoteDesktopManager
{
	public interface IFittedView
	{
	}
}
