// OptionsWindow: whether the application is locked (then closing the options window saves nothing).
namespace Daldevel.RemoteDesktopManager
{
    public partial class OptionsWindow
    {
        /// <summary>The application is locked: the options shown must not be applied nor the main window refreshed.</summary>
        public bool Locked => Kernel.LockService != null && Kernel.LockService.IsLocked;
    }
}
