namespace Daldevel.RemoteDesktopManager.Managers
{
	public enum JumpMessageType
	{
		/// <summary>Open the session of an entry from the server (the server is the jump host).</summary>
		Jump,

		/// <summary>Log off the user's session on the server.</summary>
		LogOffSession,
	}
}
