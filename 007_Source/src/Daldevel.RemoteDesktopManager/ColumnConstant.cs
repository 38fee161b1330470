// The names of the columns of the list pickers' tables (templates, screens).
namespace Daldevel.RemoteDesktopManager
{
	public enum ColumnConstant
	{
		Id,
		Type,
		Name,
		Source,
		DisplayNo,
		IsPrimary,
		Height,
		Width
	}
}
