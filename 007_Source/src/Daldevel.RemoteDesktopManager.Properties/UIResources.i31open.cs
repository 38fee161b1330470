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

        public static string butSaveToEntry => "Save to entry";

        public static string butLoadInventory => "Load inventory";

        public static string butSaveInventory => "Save inventory";

        public static string lblStatus => "Status";

        public static string lblHostMemory => "Host memory";

        public static string lblGuestMemory => "Guest memory";

        public static string lblPath => "Path";

        public static string lblNote => "Note";

        public static string butBack => "Back";

        public static string butForward => "Forward";

        public static string mnuOpenInFinder => "Open in Finder";
    }
}
