namespace Daldevel.RemoteDesktopManager
{
    public partial class OptionsWindow
    {
        /// <summary>The options may not be saved from the pages now.</summary>
        public bool Locked { get; set; }
    }
}
