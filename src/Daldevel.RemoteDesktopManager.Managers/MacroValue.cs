namespace Daldevel.RemoteDesktopManager.Managers
{
	public enum MacroValue
	{
		/// <summary>Ask Hyper-V for an enhanced session (clipboard, drives, audio) rather than the basic console.</summary>
		EnhancedSession,
	}
}
