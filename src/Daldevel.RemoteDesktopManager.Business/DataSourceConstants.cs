namespace Daldevel.RemoteDesktopManager.Business
{
	public static class DataSourceConstants
	{
		public const string GroupSeparator = "\\";
	}
}
