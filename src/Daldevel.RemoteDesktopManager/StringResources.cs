// Stands in for the numbered string table of the FreeRDP views (notification names and Metal debug labels).
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager
{
    public static class StringResources
    {
        private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
        {
            { 848, "NSWorkspaceDidWakeNotification" },
            { 929, "FreeRDP command buffer" },
            { 990, "FreeRDP render encoder" },
        };

        public static string Get(int id)
        {
            string value;
            return strings.TryGetValue(id, out value) ? value : string.Empty;
        }
    }
}
