// Stands in for the project resources: blank images made by name, and one English string per name used.
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class Resources
    {
        public static Image AddOnMissingLarge => ImageResources.Named(nameof(AddOnMissingLarge));
        public static Image AddOnMissingSmall => ImageResources.Named(nameof(AddOnMissingSmall));
        public static Image ApplicationVaultLarge => ImageResources.Named(nameof(ApplicationVaultLarge));
        public static Image CiscoAnyConnectVPNLarge => ImageResources.Named(nameof(CiscoAnyConnectVPNLarge));
        public static Image CiscoAnyConnectVPNSmall => ImageResources.Named(nameof(CiscoAnyConnectVPNSmall));
        public static Image CloneTemplate => ImageResources.Named(nameof(CloneTemplate));
        public static Image ConnectTemplate => ImageResources.Named(nameof(ConnectTemplate));
        public static Image CopyDomainTemplate => ImageResources.Named(nameof(CopyDomainTemplate));
        public static Image CopyPasswordTemplate => ImageResources.Named(nameof(CopyPasswordTemplate));
        public static Image CopyUserNameTemplate => ImageResources.Named(nameof(CopyUserNameTemplate));
        public static Image CreatePlayListTemplate => ImageResources.Named(nameof(CreatePlayListTemplate));
        public static Image DataEntrySmall => ImageResources.Named(nameof(DataEntrySmall));
        public static Image DescriptionTemplate => ImageResources.Named(nameof(DescriptionTemplate));
        public static Image DetailsTemplate => ImageResources.Named(nameof(DetailsTemplate));
        public static Image DetailsToggleTemplate => ImageResources.Named(nameof(DetailsToggleTemplate));
        public static Image EditEntryTemplate => ImageResources.Named(nameof(EditEntryTemplate));
        public static Image EventTemplate => ImageResources.Named(nameof(EventTemplate));
        public static Image ExportDBTemplate => ImageResources.Named(nameof(ExportDBTemplate));
        public static Image GeneralTemplate => ImageResources.Named(nameof(GeneralTemplate));
        public static Image GroupLarge => ImageResources.Named(nameof(GroupLarge));
        public static Image GroupSmall => ImageResources.Named(nameof(GroupSmall));
        public static Image HandbookTemplate => ImageResources.Named(nameof(HandbookTemplate));
        public static Image ImportDBTemplate => ImageResources.Named(nameof(ImportDBTemplate));
        public static Image InformationTemplate => ImageResources.Named(nameof(InformationTemplate));
        public static Image LocalLogTemplate => ImageResources.Named(nameof(LocalLogTemplate));
        public static Image LockTemplate => ImageResources.Named(nameof(LockTemplate));
        public static Image MailTemplate => ImageResources.Named(nameof(MailTemplate));
        public static Image MoreTemplate => ImageResources.Named(nameof(MoreTemplate));
        public static Image NavAllTemplate => ImageResources.Named(nameof(NavAllTemplate));
        public static Image NavVPNTemplate => ImageResources.Named(nameof(NavVPNTemplate));
        public static Image NavigationTemplate => ImageResources.Named(nameof(NavigationTemplate));
        public static Image NewTemplate => ImageResources.Named(nameof(NewTemplate));
        public static Image NoMachineLarge => ImageResources.Named(nameof(NoMachineLarge));
        public static Image NoMachineSmall => ImageResources.Named(nameof(NoMachineSmall));
        public static Image OpenedTemplate => ImageResources.Named(nameof(OpenedTemplate));
        public static Image PasswordTemplate => ImageResources.Named(nameof(PasswordTemplate));
        public static Image PlayTemplate => ImageResources.Named(nameof(PlayTemplate));
        public static Image PrinterTemplate => ImageResources.Named(nameof(PrinterTemplate));
        public static Image QuickConnectTemplate => ImageResources.Named(nameof(QuickConnectTemplate));
        public static Image RestartTemplate => ImageResources.Named(nameof(RestartTemplate));
        public static Image ScriptTemplate => ImageResources.Named(nameof(ScriptTemplate));
        public static Image SecureCRTLarge => ImageResources.Named(nameof(SecureCRTLarge));
        public static Image SecureCRTSmall => ImageResources.Named(nameof(SecureCRTSmall));
        public static Image SecurityTemplate => ImageResources.Named(nameof(SecurityTemplate));
        public static Image SettingsGeneralLarge => ImageResources.Named(nameof(SettingsGeneralLarge));
        public static Image SettingsSecurityLarge => ImageResources.Named(nameof(SettingsSecurityLarge));
        public static Image SettingsSessionTypeLarge => ImageResources.Named(nameof(SettingsSessionTypeLarge));
        public static Image SettingsToolsLarge => ImageResources.Named(nameof(SettingsToolsLarge));
        public static Image SettingsUserInterfaceLarge => ImageResources.Named(nameof(SettingsUserInterfaceLarge));
        public static Image ShutdownTemplate => ImageResources.Named(nameof(ShutdownTemplate));
        public static Image StatusFailSmall => ImageResources.Named(nameof(StatusFailSmall));
        public static Image StatusSuccessSmall => ImageResources.Named(nameof(StatusSuccessSmall));
        public static Image StopServiceTemplate => ImageResources.Named(nameof(StopServiceTemplate));
        public static Image SuspendServiceTemplate => ImageResources.Named(nameof(SuspendServiceTemplate));
        public static Image ToolsTemplate => ImageResources.Named(nameof(ToolsTemplate));
        public static Image TypingMacroTemplate => ImageResources.Named(nameof(TypingMacroTemplate));
        public static Image URLTemplate => ImageResources.Named(nameof(URLTemplate));
        public static Image UserInterfaceTemplate => ImageResources.Named(nameof(UserInterfaceTemplate));
        public static Image VMRCTemplate => ImageResources.Named(nameof(VMRCTemplate));
        public static Image VPNTheGreenBowVPNLarge => ImageResources.Named(nameof(VPNTheGreenBowVPNLarge));
        public static Image VPNTheGreenBowVPNSmall => ImageResources.Named(nameof(VPNTheGreenBowVPNSmall));
        public static Image ViewTemplate => ImageResources.Named(nameof(ViewTemplate));
        public static string CheckOut => "Check out";
        public static string Connection_failed_to_be_deserialized__Error_while_trying_to_unparent_connection__ => "Connection failed to be deserialized Error while trying to unparent connection ";
        public static string SSHTerminalLogEntry => "[{0} {1}] {2}";
        public static string SSHTerminalSendInputLogEntry => "[{0} {1}] Input: {2}";
        public static string TerminalSessionDisconnectedReasonCode => "The terminal session was disconnected: {0} (code {1})";
        public static string VMwareRemoteConsoleAddOnDescription => "VMware remote console add on description";
        public static string ValidateActionOffline => "{0} is not available offline: {1}";
        public static string WindowsExplorerAddon_Description => "Windows explorer addon";
        public static string _From_ => " From ";
        public static string __Template => " Template";
        public static string lblMSGConnectionEndedError => "The connection ended: {0} (code {1})";
    }
}
