namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class MsgResources
    {
        public static string TheAccountNameAndTheTokenAreRequired => "The account name and the token are required";

        public static string TheWorkspaceNameIsRequired => "The workspace name is required";

        public static string AWorkspaceWithThisNameExistsReplaceIt => "A workspace with this name exists. Replace it?";
    }
}
