namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string butContextMenu => "Context menu";
        public static string butProxy => "Proxy";
        public static string butSSHShell => "SSH shell";
        public static string butTabBar => "Tab bar";
        public static string butTrayIcon => "Tray icon";
        public static string gbBrowserExtensions => "Browser extensions";
        public static string gbRemoteManagement => "Remote management";
        public static string lblAMTWebSecurityType => "Intel AMT web security";
        public static string lblAllowMultipleConnectionPerSession => "Allow multiple connections per session";
        public static string lblAutoCloseTabOnDisconnect => "Close the tab when the session disconnects";
        public static string lblAutoFocusTabOnItemSelect => "Focus the tab of the selected session";
        public static string lblAutoRefreshAwsVirtualMachines => "Refresh the AWS virtual machines automatically";
        public static string lblAutoRefreshVMwareHostSystem => "Refresh the VMware host systems automatically";
        public static string lblBypassProxyOnLocal => "Bypass the proxy for local addresses";
        public static string lblContextMenuIncludeFavorite => "Include the favorites";
        public static string lblContextMenuIncludePlayList => "Include the play lists";
        public static string lblContextMenuIncludeProperties => "Include the properties";
        public static string lblCredentialCopyOption => "Copy of credentials";
        public static string lblDefaultMailToBody => "Default e-mail body";
        public static string lblDefaultMailToSubject => "Default e-mail subject";
        public static string lblDefaultOpenEmbedded => "Open sessions embedded by default";
        public static string lblDisableAppleScript => "Disable AppleScript";
        public static string lblDisableCustomImages => "Disable custom images";
        public static string lblDisableDragAndDrop => "Disable drag and drop";
        public static string lblDisableExecuteTypingMacroBalloon => "Don't show the notice when a typing macro runs";
        public static string lblDisableStackTrace => "Disable stack traces";
        public static string lblDisableTypingMacroOptimization => "Disable typing macro optimization";
        public static string lblInteractiveAuthOnTerminal => "Interactive authentication";
        public static string lblLoadCredentialsInSessions => "Load the credentials in the sessions";
        public static string lblLogOverwriteMode => "Log overwrite mode";
        public static string lblMultiOpenConnectionWarning => "Warn when opening more sessions than";
        public static string lblPVMBrowserExtensionPort => "Password Vault Manager port";
        public static string lblPingBeforeLoadFromInventory => "Ping before loading from the inventory";
        public static string lblPreResolveHostname => "Resolve the host name beforehand";
        public static string lblProxyType => "Proxy";
        public static string lblRDMBrowserExtensionPort => "Remote Desktop Manager port";
        public static string lblReconnectOnDoubleClick => "Reconnect on double-click";
        public static string lblShowCredentialInTrayIcon => "Show the credentials";
        public static string lblShowOnlyFavoriteInTrayIcon => "Show only the favorites";
        public static string lblShowTabsOnUndockedWindows => "Show the tabs on undocked windows";
        public static string lblTabNavigationShortcutRemoteOverride => "The remote session takes the tab navigation shortcuts";
        public static string lblTerminalCopyMode => "Copy mode";
        public static string lblTrayiconIncludeDataSources => "Include the data sources";
        public static string lblTrayiconIncludeMRU => "Include the most recently used";
        public static string lblTrayiconIncludeOpenedSessions => "Include the opened sessions";
        public static string lblTrayiconIncludeQuickConnect => "Include the quick connect";
        public static string lblTrayiconIncludeSessions => "Include the sessions";
        public static string lblUseOldEditContextMenu => "Use the old edit context menu";
    }
}
