namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class DataSourceSettings
	{
		/// <summary>
		/// The rights on the data source given to some roles only; a right not listed keeps its default.
		/// </summary>
		public DataSourcePermission[] Permissions { get; set; } = new DataSourcePermission[0];
	}
}
