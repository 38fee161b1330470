namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string butDownload => "Download";

        public static string butOrder => "Order";

        public static string butSelectAll => "Select all";

        public static string butUnselectAll => "Unselect all";

        public static string lblChangeID => "Change the IDs";

        public static string lblIncludePasswordHistory => "Include the password history";

        public static string lblIncludeSubConnections => "Include the sub connections";

        public static string lblLocalFolder => "Local folder";

        public static string lblRemoteFile => "Remote file";

        public static string lblResolveVariables => "Resolve the variables";

        public static string lblWaitTime => "Wait time (ms)";
    }
}
