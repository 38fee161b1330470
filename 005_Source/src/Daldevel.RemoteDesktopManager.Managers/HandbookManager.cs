// HandbookManager: the handbook pages of the entries, kept by the current data source where it supports them.
namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class HandbookManager
	{
		/// <summary>True when the current data source keeps handbook pages.</summary>
		public static bool IsSupported
		{
			get
			{
				var dataSource = ConnectionManager.DataSource;
				return dataSource != null && dataSource.Handbook.IsSupported;
			}
		}
	}
}
