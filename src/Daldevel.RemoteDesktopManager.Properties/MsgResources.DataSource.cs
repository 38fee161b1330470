namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class MsgResources
    {
        public static string TheDataSourceNameIsRequired => "The name of the data source is required.";

        public static string SelectAtLeastOneRoleOrKeepTheDefault => "Select at least one role for \"{0}\", or keep its default permission.";
    }
}
