namespace Daldevel.RemoteDesktopManager
{
    public partial class NavigationEntryStateViewController
    {
        public static class NibName
        {
            public const string NavigationEntryStateViewController = "NavigationEntryStateViewController";
        }
    }
}
