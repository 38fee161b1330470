// UIResources: the strings of the embedded RDP sessions and their settings.
namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string lblJumpInherited => "Inherited";

        public static string lblOpeningSessionFromJumpHost => "Opening the session from the jump host";
    }
}
