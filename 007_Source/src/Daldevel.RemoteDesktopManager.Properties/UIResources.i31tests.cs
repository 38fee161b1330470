namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string lblProxyHost => "Proxy host";

        public static string lblLocalHost => "Local host";

        public static string lblRemoteHost => "Remote host";

        public static string lblProfile => "Profile";

        public static string lblVMName => "VM name";

        public static string lblVMId => "VM ID";

        public static string lblServerUrl => "Server URL";
    }
}
