namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PackDataSourceManager
	{
		public static void ShowPackDataSource()
		{
			DialogHelper.RunSheetForController(new PackDataSourceViewController());
		}
	}
}
