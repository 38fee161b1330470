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
    }
}
