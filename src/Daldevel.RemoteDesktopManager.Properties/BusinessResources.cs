// Stands in for the localized business strings (types, days, states): one English string per name used.

namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class BusinessResources
    {
        public static string AddOnType_ApplicationTool => "Application tool";
        public static string AddOnType_DataEntry => "Data entry";
        public static string AddOnType_DataSource => "Data source";
        public static string AddOnType_Import => "Import";
        public static string AddOnType_Session => "Session";
        public static string AddOnType_SessionTool => "Session tool";
        public static string AddOnType_VPN => "VPN";
        public static string ApplicationEdition_Enterprise => "Enterprise";
        public static string ConnectionDefaultMessage_OpenSession => "Open session";
        public static string ConnectionDefaultMessage_OpenSessionQuickConnect => "Open session quick connect";
        public static string ConnectionType_Contact => "Contact";
        public static string ConnectionType_Credential => "Credential";
        public static string ConnectionType_DataEntry => "Data entry";
        public static string ConnectionType_Document => "Document";
        public static string ConnectionType_Group => "Group";
        public static string ConnectionType_Session => "Session";
        public static string ConnectionType_SkyDrive => "Sky drive";
        public static string ConnectionType_TFtp => "TFTP";
        public static string ConnectionType_VPN => "VPN";
        public static string CredentialProfile_DPS => "DPS";
        public static string CredentialProfile_DaldevelHub => "Daldevel Hub";
        public static string CredentialResolverConnectionType_CyberArk => "Cyber ark";
        public static string CredentialResolverConnectionType_CyberArkAim => "Cyber ark aim";
        public static string CredentialResolverConnectionType_DPS => "DPS";
        public static string CredentialResolverConnectionType_DaldevelHub => "Daldevel hub";
        public static string CredentialResolverConnectionType_Keeper => "Keeper";
        public static string CredentialResolverConnectionType_OnePassword => "One password";
        public static string Days_Friday => "Friday";
        public static string Days_Monday => "Monday";
        public static string Days_Saturday => "Saturday";
        public static string Days_Sunday => "Sunday";
        public static string Days_Thursday => "Thursday";
        public static string Days_Tuesday => "Tuesday";
        public static string Days_Wednesday => "Wednesday";
        public static string LogMessage_SyncAddedConnectionX => "Sync added connection {0}";
        public static string LogMessage_SyncDeletedConnectionX => "Sync deleted connection {0}";
        public static string LogMessage_SyncMovedConnectionXToY => "Sync moved connection {0} to {1}";
        public static string VirtualMachinePowerState_poweredOff => "Powered off";
        public static string VirtualMachinePowerState_poweredOn => "Powered on";
        public static string VirtualMachinePowerState_suspended => "Suspended";
        public static string VirtualMachineToolsRunningStatus_guestToolsRunning => "Guest tools running";
        public static string VirtualMachineToolsVersionStatus_guestToolsNeedUpgrade => "Guest tools need upgrade";
        public static string VirtualMachineToolsVersionStatus_guestToolsNotInstalled => "Guest tools not installed";
    }
}
