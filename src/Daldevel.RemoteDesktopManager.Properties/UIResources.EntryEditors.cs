namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string butBrowse => "Browse";

        public static string butGenerate => "Generate";

        public static string lblLength => "Length";

        public static string lblUseLowerCase => "Lower-case characters";

        public static string lblUseUpperCase => "Upper-case characters";

        public static string lblUseNumeric => "Numeric characters";

        public static string lblUseSymbol => "Symbol characters";

        public static string lblHostNames => "Host names";

        public static string lblIncludeCredentials => "Include the credentials";

        public static string lblIncludeEntry => "Include the entry";

        public static string lblDefaultSecurity => "Default security";

        public static string lblEnhancedSecurity => "Enhanced security";

        public static string lblEncryptWithApplicationPassword => "Encrypt with the application password";

        public static string butAdvancedOptions => "Advanced options";

        public static string lblRequireYubikey => "Require a Yubikey";

        public static string lblYubikey => "Yubikey";

        public static string lblRequireGoogleAuthenticator => "Require Google Authenticator";

        public static string lblAccountName => "Account name";

        public static string lblRequireTouchID => "Require Touch ID";

        public static string lblConfirmApplicationPassword => "Confirm the application password";

        public static string lblOfflinePassword => "Offline password";

        public static string lblConfirmOfflinePassword => "Confirm the offline password";

        public static string butApply => "Apply";

        public static string lblIterations => "Iterations";

        public static string lblSecretKey => "Secret key";

        public static string lblValidationCode => "Validation code";

        public static string lblLocalFile => "Local file";

        public static string butUpload => "Upload";

        public static string butSearch => "Search";

        public static string lblCaseSensitive => "Case sensitive";

        public static string rdbSpecifiedCredentials => "Specific credentials";

        public static string rdbInheritedCredential => "Inherited";

        public static string rdbPersonalCredentials => "My personal credentials";

        public static string rdbPrivateVaultSearchCredential => "Private vault search";

        public static string lblPrivateVaultSearchString => "Search string";

        public static string butChangeCredentialFolder => "Change folder";

        public static string lblDisplay => "Display";

        public static string lblImage => "Image";

        public static string lblAllowClipboard => "Allow clipboard";

        public static string lblKeywords => "Keywords";

        public static string lblExpires => "Expires";

        public static string lblAllowPasswordVariable => "Allow password variable";

        public static string lblTabTitle => "Tab title";

        public static string lblSortPriority => "Sort priority";

        public static string lblPinEmbeddedMode => "Pin embedded mode";

        public static string lblPinned => "Pinned";

        public static string lblUserNameFormat => "User name format";

        public static string lblOpenCommentIsRequired => "Comment required when opening";

        public static string lblOpenCommentPrompt => "Opening comment prompt";

        public static string lblWarnIfAlreadyOpened => "Warn if already opened";

        public static string lblCloseCommentIsRequired => "Comment required when closing";

        public static string lblCloseCommentPrompt => "Closing comment prompt";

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

        public static string lblUnsupportedDisplayMode => "This display mode is not supported";

        public static string butDownload => "Download";

        public static string butOrder => "Order";

        public static string butSelectAll => "Select all";

        public static string butUnselectAll => "Unselect all";

        public static string lblChangeID => "Change the IDs";

        public static string lblIncludePasswordHistory => "Include the password history";

        public static string lblIncludeSubConnections => "Include the sub connections";

        public static string lblLocalFolder => "Local folder";

        public static string lblRemoteFile => "Remote file";

        public static string lblResolveVariables => "Resolve the variables";

        public static string lblWaitTime => "Wait time (ms)";

        public static string lblRemote => "Remote";

        public static string lblDynamic => "Dynamic";

        public static string lblSource => "Source";

        public static string lblSourcePort => "Source port";

        public static string lblDestination => "Destination";

        public static string lblDestinationPort => "Destination port";

        public static string butSaveToEntry => "Save to entry";

        public static string butLoadInventory => "Load inventory";

        public static string butSaveInventory => "Save inventory";

        public static string lblStatus => "Status";

        public static string lblHostMemory => "Host memory";

        public static string lblGuestMemory => "Guest memory";

        public static string lblPath => "Path";

        public static string lblNote => "Note";

        public static string butBack => "Back";

        public static string butForward => "Forward";

        public static string mnuOpenInFinder => "Open in Finder";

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

        public static string lblUseInWebBrowser => "Use in the web browser";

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

        public static string lblWorkingDirectory => "Working directory";

        public static string lblUseDefaultWorkingDirectory => "Use the default working directory";

        public static string lblWaitForApplicationToExit => "Wait for the application to exit";

        public static string lblUseShellExecute => "Run through the shell";

        public static string lblPromptForParameterX => "Prompt for parameter {0}";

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

        public static string lblFriendlyName => "Friendly name";

        public static string lblAskToShareDisplay => "Ask to share the display";

        public static string lblShareDisplay => "Share the display";

        public static string lblVirtualDisplay => "Virtual display";

        public static string lblAuthentication => "Authentication";

        public static string lblCompressionLevel => "Compression level";

        public static string lblJpegCompressionLevel => "JPEG compression level";

        public static string lblProxyHost => "Proxy host";

        public static string lblLocalHost => "Local host";

        public static string lblRemoteHost => "Remote host";

        public static string lblProfile => "Profile";

        public static string lblVMName => "VM name";

        public static string lblVMId => "VM ID";

        public static string lblServerUrl => "Server URL";
    }
}
