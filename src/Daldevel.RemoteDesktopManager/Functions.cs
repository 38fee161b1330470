namespace Daldevel.RemoteDesktopManager
{
	public static class Functions
	{
		/// <summary>
		/// Set by a data source that cannot check its user itself (an online source used offline): unlocking is then the
		/// application's business (see ApplicationLock.DelegateUnlockToApplication).
		/// </summary>
		public static bool DelegateUnlockToApplication { get; set; }
	}
}
