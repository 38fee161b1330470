// What a session recording shows: a remote desktop or a terminal.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum SessionRecordingType
	{
		Desktop,
		Terminal,
	}
}
