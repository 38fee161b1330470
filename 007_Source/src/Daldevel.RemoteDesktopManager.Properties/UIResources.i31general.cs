namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string lblUnsupportedDisplayMode => "This display mode is not supported";
    }
}
