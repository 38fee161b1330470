// Stands in for the localized user interface strings: those of the group picker and the report lists.

namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string SelectGroupController_Root => "Root";
        public static string ReportItemTypeListViewModel_AllReports => "All reports";
        public static string ReportItemTypeListViewModel_CustomizableReports => "Customizable reports";
    }
}
