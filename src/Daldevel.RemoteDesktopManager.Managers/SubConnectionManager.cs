namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class SubConnectionManager
	{
		/// <summary>
		/// True when a data source is open and can be written: the sub connections are saved within their parent entry.
		/// </summary>
		public static bool IsSupported
		{
			get
			{
				var dataSource = ConnectionManager.DataSource;
				return dataSource != null && !dataSource.IsReadOnly;
			}
		}
	}
}
