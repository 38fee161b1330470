// MacroValue: the values a session adds to what it sends the server before connecting (the pre-connection blob).
namespace Daldevel.RemoteDesktopManager.Managers
{
	public enum MacroValue
	{
		/// <summary>Ask Hyper-V for an enhanced session (clipboard, drives, audio) rather than the basic console.</summary>
		EnhancedSession,
	}
}
