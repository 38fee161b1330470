namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string lblRemote => "Remote";

        public static string lblDynamic => "Dynamic";

        public static string lblSource => "Source";

        public static string lblSourcePort => "Source port";

        public static string lblDestination => "Destination";

        public static string lblDestinationPort => "Destination port";
    }
}
