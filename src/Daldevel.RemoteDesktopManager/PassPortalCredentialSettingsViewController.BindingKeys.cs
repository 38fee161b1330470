namespace Daldevel.RemoteDesktopManager
{
    public partial class PassPortalCredentialSettingsViewController
    {
        private const string NSValueBinding = "value";

        private const string NSObjectEmptySelfConnectionModelCredentialsPassPortalPassword = "ConnectionModel.Credentials.PassPortalPassword";

        private const string NSObjectSelfConnectionModelCredentialsPassPortalOrganizationPassphrase = "ConnectionModel.Credentials.PassPortalOrganizationPassphrase";

        private const string NSObjectEmptySelfConnectionModelCredentialsPassPortalPromptWithNoPasswordList = "ConnectionModel.Credentials.PassPortalPromptWithNoPasswordList";

        private const string NSObjectEmptySelfConnectionModelCredentialsPassPortalPromptForOrganizationPassphrase = "ConnectionModel.Credentials.PassPortalPromptForOrganizationPassphrase";
    }
}
