namespace Daldevel.RemoteDesktopManager
{
	public interface IScreenHelperService : IService
	{
		/// <summary>The screen a session opens on: the one holding the main window, else the main screen.</summary>
		DestinationScreen GetMainDestinationScreen();
	}
}
