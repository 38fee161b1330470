// OptionsWindow: while the options are locked (a page is applying them, or they may not be changed), closing the
// window leaves the pages as they are instead of saving them.
namespace Daldevel.RemoteDesktopManager
{
    public partial class OptionsWindow
    {
        /// <summary>The options may not be saved from the pages now.</summary>
        public bool Locked { get; set; }
    }
}
