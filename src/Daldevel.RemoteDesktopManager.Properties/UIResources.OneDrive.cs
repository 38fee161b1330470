namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string butAlwaysTrust => "Always Trust";
        public static string OneDriveAuthentication_Title => "OneDrive Sign In";
        public static string butOneDriveSignIn => "Open the Sign-In Page";
        public static string lblOneDriveRedirectAddress => "Address shown after signing in";
    }
}
