namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string lblJumpInherited => "Inherited";

        public static string lblOpeningSessionFromJumpHost => "Opening the session from the jump host";
    }
}
