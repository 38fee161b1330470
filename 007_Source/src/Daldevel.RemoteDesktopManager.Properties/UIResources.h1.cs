// UIResources: the strings of the new item type choice (sub connection or new entry).
namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class UIResources
    {
        public static string NewItemTypeSelection_Title => "Add a new item";
        public static string NewItemTypeSelection_Question => "Do you want to add the new item as a sub connection of \"{0}\", or as a new entry?";
        public static string butSubConnection => "Sub connection";
        public static string butNewEntry => "New entry";
    }
}
