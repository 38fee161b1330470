// Stands in for the localized strings of the recording player.

namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class NSResources
    {
        public static string HoursMinutesSecondsTextDefalutValue => "00:00:00";
    }
}
