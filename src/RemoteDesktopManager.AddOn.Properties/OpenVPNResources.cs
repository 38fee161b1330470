// Stands in for the localized strings of the OpenVPN add-on.

namespace RemoteDesktopManager.AddOn.Properties
{
    public static class OpenVPNResources
    {
        public static string ConfigExportedToX => "Config exported to {0}";
        public static string CouldNotCreateTempFilesForConnection => "Could not create temp files for connection";
        public static string CouldNotExportConfigurationMakeSureYouHavePermission => "Could not export the configuration, make sure you have permission: ";
        public static string ImportFailedPleaseReportThisErrorToUs => "Import failed please report this error to us";
        public static string ImportFailedVerifyThatAtLeastOneRemoteLineExistsInTheFileAndTryAgain => "Import failed verify that at least one remote line exists in the file and try again";
        public static string ImportSuccessful => "Import successful";
    }
}
