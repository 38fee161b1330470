namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string butSearch => "Search";

        public static string lblCaseSensitive => "Case sensitive";
    }
}
