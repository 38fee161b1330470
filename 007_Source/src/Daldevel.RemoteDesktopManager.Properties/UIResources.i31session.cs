namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string lblFriendlyName => "Friendly name";

        public static string lblAskToShareDisplay => "Ask to share the display";

        public static string lblShareDisplay => "Share the display";

        public static string lblVirtualDisplay => "Virtual display";

        public static string lblAuthentication => "Authentication";

        public static string lblCompressionLevel => "Compression level";

        public static string lblJpegCompressionLevel => "JPEG compression level";
    }
}
