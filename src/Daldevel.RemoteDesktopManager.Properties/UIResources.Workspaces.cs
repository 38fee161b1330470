namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string butOpenExtensionsFolder => "Open extensions folder";

        public static string lblWorkspaceName => "Workspace name";

        public static string butDeleteWorkspace => "Delete";
    }
}
