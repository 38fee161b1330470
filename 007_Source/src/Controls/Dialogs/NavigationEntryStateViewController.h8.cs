// The entry state dialog: the names of the nibs it loads (a nested class, so that NibName here names them and not the controller's nib name).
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
