// Whether the sessions of an entry are recorded: as its folder says, never, when the user asks, or always
// (a session that can't be recorded is not opened). Required and Mandatory are the same value.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum SessionRecordingMode
	{
		Inherited,
		None,
		Optional,
		Mandatory,
		Required = Mandatory,
	}
}
