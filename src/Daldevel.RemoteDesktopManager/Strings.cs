namespace Daldevel.RemoteDesktopManager
{
	public static class Strings
	{
		public const string ViewOTPViewercontroller = "ViewOTPView";

		public const string DiagnoseMCDFOfflineCacheView = "DiagnoseMCDFOfflineCacheView";

		public const string PrivateKeyConnectionOverrideView = "PrivateKeyConnectionOverrideView";

		public const string Custom_fields_1 = "Custom Field 1";

		public const string Custom_fields_2 = "Custom Field 2";

		public const string Custom_fields_3 = "Custom Field 3";

		public const string Custom_fields_4 = "Custom Field 4";

		public const string Custom_fields_5 = "Custom Field 5";
	}
}
