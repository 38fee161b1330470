// Helpers the connectors use as Services.Extensions: from namespace Business.Connectors, Services names this namespace first,
// so no type named Extensions joins Daldevel.RemoteDesktopManager.Services (where it would clash with Foundation.Extensions).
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
