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

        public static string lblIterations => "Iterations";

        public static string lblSecretKey => "Secret key";

        public static string lblValidationCode => "Validation code";

        public static string lblLocalFile => "Local file";

        public static string butUpload => "Upload";
    }
}
