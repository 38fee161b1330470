namespace Daldevel.RemoteDesktopManager
{
    // The player of terminal session recordings (.trp), as the main window opens it.
    public interface ITRPPlayerWindow
    {
    }
}
