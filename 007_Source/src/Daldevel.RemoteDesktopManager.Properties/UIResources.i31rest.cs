namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string lblReveal => "Reveal";

        public static string lblUrl => "URL";

        public static string butOpenWebsite => "Open website";

        public static string lblConsole => "Console";

        public static string lblByName => "By name";

        public static string lblById => "By ID";

        public static string lblMachineId => "Machine ID";

        public static string butCreateHyperVSession => "Create an RDP Hyper-V session";

        public static string lblDisplayMode => "Display";

        public static string butBrowseCredentials => "Browse credentials";

        public static string butBrowsePrivilegedAccounts => "Browse privileged accounts";

        public static string butChangeCredentialsFolder => "Change the credentials folder";

        public static string butSetEmbeddedCredentials => "Set embedded credentials";

        public static string butChangeEmbeddedCredentials => "Change embedded credentials";

        public static string butMyCredentials => "My credentials";

        public static string butSelectFromList => "Select from list";

        public static string lblPriority => "Priority";

        public static string lblDueDate => "Due date";

        public static string lblComment => "Comment";

        public static string butCurrentUser => "Current user";

        public static string butAdvancedSettings => "Advanced settings";

        public static string butEquivalentUrls => "Equivalent URLs";

        public static string butNavigate => "Navigate";

        public static string butOTPSettings => "One-time password settings";

        public static string butTemplate => "Template";

        public static string butTestConnection => "Test connection";

        public static string butCheck => "Check";

        public static string butOpenKeychain => "Open Keychain Access";

        public static string lblCredentialEntry => "Credential entry";

        public static string lblFirstName => "First name";

        public static string lblLastName => "Last name";

        public static string lblSkype => "Skype";

        public static string lblCommandLine => "Command line";

        public static string butSelectComputer => "Select a computer";

        public static string butUp => "Up";

        public static string butDown => "Down";

        public static string butSortByName => "Sort by name";

        public static string butBrowseLogFile => "Browse the log file";

        public static string butGetNewUKI => "Get a new UKI";

        public static string lblUseMyAccountSettings => "Use my account settings";

        public static string lblSession => "Session";

        public static string lblGroupFilter => "Group filter";

        public static string butDeveloperHelp => "Developer help";

        public static string butOnlineHelp => "Online help";
    }
}
