namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class MsgResources
    {
        public static string PleaseSelectABackup => "Please select a backup";
        public static string TheNameOfTheNewDataSourceIsRequired => "The name of the new data source is required";
        public static string TheEntriesOfTheBackupWillBeRestoredInTheCurrentDataSourceDoYouWantToContinue => "The entries of the backup will be restored in the current data source. Do you want to continue?";
        public static string PleaseEnterAHostName => "Please enter a host name";
        public static string ThePasswordMustContainAtLeastOneKindOfCharacter => "The password must contain at least one kind of character";
    }
}
