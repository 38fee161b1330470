// Where the list of opened sessions comes from: the sessions opened by this application (Session), the opened-session
// entries of the data source's log, for every user (Log), or the state entries of the data source (State).
// Local and Global are the older names of the first two, used by the main menu.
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
