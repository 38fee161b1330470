// Stands in for the project resources: blank images made by name, and one English string per name used.
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class Resources
    {
        public static IImage AddOnMissingLarge => ImageResources.Named(nameof(AddOnMissingLarge));
        public static IImage AddOnMissingSmall => ImageResources.Named(nameof(AddOnMissingSmall));
        public static IImage ApplicationVaultLarge => ImageResources.Named(nameof(ApplicationVaultLarge));
        public static IImage CiscoAnyConnectVPNLarge => ImageResources.Named(nameof(CiscoAnyConnectVPNLarge));
        public static IImage CiscoAnyConnectVPNSmall => ImageResources.Named(nameof(CiscoAnyConnectVPNSmall));
        public static IImage CloneTemplate => ImageResources.Named(nameof(CloneTemplate));
        public static IImage ConnectTemplate => ImageResources.Named(nameof(ConnectTemplate));
        public static IImage CopyDomainTemplate => ImageResources.Named(nameof(CopyDomainTemplate));
        public static IImage CopyPasswordTemplate => ImageResources.Named(nameof(CopyPasswordTemplate));
        public static IImage CopyUserNameTemplate => ImageResources.Named(nameof(CopyUserNameTemplate));
        public static IImage CreatePlayListTemplate => ImageResources.Named(nameof(CreatePlayListTemplate));
        public static IImage DataEntrySmall => ImageResources.Named(nameof(DataEntrySmall));
        public static IImage DescriptionTemplate => ImageResources.Named(nameof(DescriptionTemplate));
        public static IImage DetailsTemplate => ImageResources.Named(nameof(DetailsTemplate));
        public static IImage DetailsToggleTemplate => ImageResources.Named(nameof(DetailsToggleTemplate));
        public static IImage EditEntryTemplate => ImageResources.Named(nameof(EditEntryTemplate));
        public static IImage EventTemplate => ImageResources.Named(nameof(EventTemplate));
        public static IImage ExportDBTemplate => ImageResources.Named(nameof(ExportDBTemplate));
        public static IImage GeneralTemplate => ImageResources.Named(nameof(GeneralTemplate));
        public static IImage GroupLarge => ImageResources.Named(nameof(GroupLarge));
        public static IImage GroupSmall => ImageResources.Named(nameof(GroupSmall));
        public static IImage HandbookTemplate => ImageResources.Named(nameof(HandbookTemplate));
        public static IImage ImportDBTemplate => ImageResources.Named(nameof(ImportDBTemplate));
        public static IImage InformationTemplate => ImageResources.Named(nameof(InformationTemplate));
        public static IImage LocalLogTemplate => ImageResources.Named(nameof(LocalLogTemplate));
        public static IImage LockTemplate => ImageResources.Named(nameof(LockTemplate));
        public static IImage MailTemplate => ImageResources.Named(nameof(MailTemplate));
        public static IImage MoreTemplate => ImageResources.Named(nameof(MoreTemplate));
        public static IImage NavAllTemplate => ImageResources.Named(nameof(NavAllTemplate));
        public static IImage NavVPNTemplate => ImageResources.Named(nameof(NavVPNTemplate));
        public static IImage NavigationTemplate => ImageResources.Named(nameof(NavigationTemplate));
        public static IImage NewTemplate => ImageResources.Named(nameof(NewTemplate));
        public static IImage NoMachineLarge => ImageResources.Named(nameof(NoMachineLarge));
        public static IImage NoMachineSmall => ImageResources.Named(nameof(NoMachineSmall));
        public static IImage OpenedTemplate => ImageResources.Named(nameof(OpenedTemplate));
        public static IImage PasswordTemplate => ImageResources.Named(nameof(PasswordTemplate));
        public static IImage PlayTemplate => ImageResources.Named(nameof(PlayTemplate));
        public static IImage PrinterTemplate => ImageResources.Named(nameof(PrinterTemplate));
        public static IImage QuickConnectTemplate => ImageResources.Named(nameof(QuickConnectTemplate));
        public static IImage RestartTemplate => ImageResources.Named(nameof(RestartTemplate));
        public static IImage ScriptTemplate => ImageResources.Named(nameof(ScriptTemplate));
        public static IImage SecureCRTLarge => ImageResources.Named(nameof(SecureCRTLarge));
        public static IImage SecureCRTSmall => ImageResources.Named(nameof(SecureCRTSmall));
        public static IImage SecurityTemplate => ImageResources.Named(nameof(SecurityTemplate));
        public static IImage SettingsGeneralLarge => ImageResources.Named(nameof(SettingsGeneralLarge));
        public static IImage SettingsSecurityLarge => ImageResources.Named(nameof(SettingsSecurityLarge));
        public static IImage SettingsSessionTypeLarge => ImageResources.Named(nameof(SettingsSessionTypeLarge));
        public static IImage SettingsToolsLarge => ImageResources.Named(nameof(SettingsToolsLarge));
        public static IImage SettingsUserInterfaceLarge => ImageResources.Named(nameof(SettingsUserInterfaceLarge));
        public static IImage ShutdownTemplate => ImageResources.Named(nameof(ShutdownTemplate));
        public static IImage StatusFailSmall => ImageResources.Named(nameof(StatusFailSmall));
        public static IImage StatusSuccessSmall => ImageResources.Named(nameof(StatusSuccessSmall));
        public static IImage StopServiceTemplate => ImageResources.Named(nameof(StopServiceTemplate));
        public static IImage SuspendServiceTemplate => ImageResources.Named(nameof(SuspendServiceTemplate));
        public static IImage ToolsTemplate => ImageResources.Named(nameof(ToolsTemplate));
        public static IImage TypingMacroTemplate => ImageResources.Named(nameof(TypingMacroTemplate));
        public static IImage URLTemplate => ImageResources.Named(nameof(URLTemplate));
        public static IImage UserInterfaceTemplate => ImageResources.Named(nameof(UserInterfaceTemplate));
        public static IImage VMRCTemplate => ImageResources.Named(nameof(VMRCTemplate));
        public static IImage VPNTheGreenBowVPNLarge => ImageResources.Named(nameof(VPNTheGreenBowVPNLarge));
        public static IImage VPNTheGreenBowVPNSmall => ImageResources.Named(nameof(VPNTheGreenBowVPNSmall));
        public static IImage ViewTemplate => ImageResources.Named(nameof(ViewTemplate));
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
