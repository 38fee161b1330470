namespace Daldevel.RemoteDesktopManager.Business.Connectors.Services
{
    public static class Extensions
    {
        /// <summary>Escapes a value to sit inside a double-quoted AppleScript string (backslashes and double quotes).</summary>
        public static string Escape(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
