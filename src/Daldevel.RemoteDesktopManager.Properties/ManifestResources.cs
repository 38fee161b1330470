// Stands in for the names of the text resources that ManifestManager reads.
namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class ManifestResources
    {
        public const string HTML_TABLE = "Resources.HtmlTable.css";
    }
}
