namespace Daldevel.RemoteDesktopManager.Business
{
	public enum OpenedConnectionSource
	{
		Session = 0,
		Log = 1,
		State = 2,
		Local = Session,
		Global = Log,
	}
}
