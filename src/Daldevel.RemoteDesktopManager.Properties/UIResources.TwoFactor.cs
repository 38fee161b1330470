namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string lblTwoFactorCode => "Two factor code";
    }
}
