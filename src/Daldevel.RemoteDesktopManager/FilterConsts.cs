namespace Daldevel.RemoteDesktopManager
{
	public static class FilterConsts
	{
		public const string HTML_ONLY = "html";

		/// <summary>No restriction: every file can be chosen.</summary>
		public static readonly string[] ALL_FILES_FILTER = new string[0];

		public static readonly string[] HTML_FILTER = { "html", "htm" };

		public static readonly string[] INVENTORY_FILTER = { "xml" };

		public static readonly string[] JUMPDESKTOP_FILTER = { "jump" };

		public static readonly string[] LOG_FILTER = { "log", "txt" };

		public static readonly string[] PASSWORD_FILTER = { "txt" };

		public static readonly string[] RDCM_FILTER = { "rdg" };

		public static readonly string[] RDP_FILTER = { "rdp" };

		public static readonly string[] RTS_FILTER = { "rts" };

		public static readonly string[] VRE_VRD_RDE_CSV_FILTER = { "vre", "vrd", "rde", "csv" };

		public static readonly string[] XML_CONNECTION_FILTER = { "rdm", "xml" };

		public static readonly string[] ZIP_FILTER = { "zip" };
	}
}
