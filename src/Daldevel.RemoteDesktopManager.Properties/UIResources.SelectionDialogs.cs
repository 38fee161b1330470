namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string NewItemTypeSelection_Title => "Add a new item";
        public static string NewItemTypeSelection_Question => "Do you want to add the new item as a sub connection of \"{0}\", or as a new entry?";
        public static string butSubConnection => "Sub connection";
        public static string butNewEntry => "New entry";
        public static string PlayListDefaultSelection_Title => "New play list";
        public static string rdbPlayListSelectedEntries => "The selected entries";
        public static string rdbPlayListOpenedSessions => "The opened sessions";
        public static string PlayListMultiSourceSelection_Title => "Add to play list";
        public static string lblPlayListTemporary => "Play lists";
        public static string lblPlayListDataSource => "Play list entries";
        public static string lblPlayListPrivateVault => "Private vault play lists";
        public static string BatchEditUnsupportedConnectionList_Title => "Unsupported entries";
        public static string lblBatchEditUnsupportedEntries => "These entries do not support the change and will be skipped:";
    }
}
