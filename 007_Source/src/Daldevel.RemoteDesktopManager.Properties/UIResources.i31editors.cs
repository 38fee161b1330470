namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string butBrowseDatabase => "Browse the database";

        public static string butBrowseEntry => "Browse the entry";

        public static string butBrowseVaults => "Browse the vaults";

        public static string lblPromptForVMName => "Prompt for the VM name";

        public static string lblUseDynamicPort => "Use a dynamic port";
    }
}
