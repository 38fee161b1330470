// DataSourceConstants: the names a data source keeps its entries under; a group path's levels are separated by GroupSeparator.
namespace Daldevel.RemoteDesktopManager.Business
{
	public static class DataSourceConstants
	{
		public const string GroupSeparator = "\\";
	}
}
