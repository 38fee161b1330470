// PackDataSourceManager: the packing (compaction and repair) of the current data source, through its dialog.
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
