namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class BusinessResources
    {
        public static string ConnectionType_GoogleDrive => "Google Drive Explorer";
    }
}
