namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class MsgResources
    {
        public static string InvalidTwoFactorCode => "The two factor code is invalid";
    }
}
