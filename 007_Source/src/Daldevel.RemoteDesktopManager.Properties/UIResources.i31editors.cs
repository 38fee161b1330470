namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string butBrowseDatabase => "Browse the database";

        public static string butBrowseEntry => "Browse the entry";

        public static string butBrowseVaults => "Browse the vaults";

        public static string lblAlwaysPromptForPassword => "Always prompt for the password";

        public static string lblEndpoint => "Endpoint";

        public static string lblFilter => "Filter";

        public static string lblOrganizationPassphrase => "Organization passphrase";

        public static string lblPromptForOrganizationPassphrase => "Prompt for the organization passphrase";

        public static string lblPromptForVMName => "Prompt for the VM name";

        public static string lblPromptWithPasswordList => "Prompt with the password list";

        public static string lblUseDynamicPort => "Use a dynamic port";

        public static string lblUseUnifiedVPN => "Use the unified VPN settings";
    }
}
