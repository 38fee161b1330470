namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class MsgResources
    {
        public static string TheAccountNameAndTheTokenAreRequired => "The account name and the token are required";
    }
}
