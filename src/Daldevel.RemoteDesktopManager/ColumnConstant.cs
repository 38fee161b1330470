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
