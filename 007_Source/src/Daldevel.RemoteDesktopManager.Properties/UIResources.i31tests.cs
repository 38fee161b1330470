namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string lblProxyHost => "Proxy host";

        public static string lblLocalHost => "Local host";

        public static string lblRemoteHost => "Remote host";
    }
}
