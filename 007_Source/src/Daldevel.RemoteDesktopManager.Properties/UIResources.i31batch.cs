namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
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
    }
}
