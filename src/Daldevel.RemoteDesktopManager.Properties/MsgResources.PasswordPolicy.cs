namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class MsgResources
    {
        public static string TheNumberOfIterationsMustBeAtLeastX => "The number of iterations must be at least {0}.";

        public static string ThePasswordMustHaveAtLeastXCharacters => "The password must have at least {0} characters.";

        public static string ThePasswordMustHaveAtLeastXLowerCaseCharacters => "The password must have at least {0} lower-case characters.";

        public static string ThePasswordMustHaveAtLeastXUpperCaseCharacters => "The password must have at least {0} upper-case characters.";

        public static string ThePasswordMustHaveAtLeastXNumericCharacters => "The password must have at least {0} numeric characters.";

        public static string ThePasswordMustHaveAtLeastXSymbolCharacters => "The password must have at least {0} symbol characters.";
    }
}
