namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class MsgResources
    {
        public static string ACommentIsRequired => "A comment is required";
        public static string SerialWasCopiedInTheClipboard => "Serial was copied in the clipboard";
        public static string UserNameAndPasswordWereCopiedInTheClipboard => "User name and password were copied in the clipboard";
    }
}
