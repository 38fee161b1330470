namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class DataStoreExtensionManager
	{
		/// <summary>
		/// The report template whose style sheet the HTML export (static link) uses.
		/// </summary>
		public const string ReportTemplateIdStaticLink = "5C1E4D2A-8F3B-4B6E-9A71-2D0C6E8F4B19";
	}
}
