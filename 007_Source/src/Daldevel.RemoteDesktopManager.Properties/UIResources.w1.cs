// UIResources: the strings of the file-transfer explorers (the untrusted certificate question).
namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string butAlwaysTrust => "Always Trust";
    }
}
