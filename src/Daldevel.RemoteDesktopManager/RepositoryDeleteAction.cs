namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// What becomes of the entries of a repository that is deleted.
	/// </summary>
	public enum RepositoryDeleteAction
	{
		DeleteAllSessions,
		MoveSessions,
	}
}
