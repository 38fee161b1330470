namespace Daldevel.RemoteDesktopManager.Business
{
	// The sub-modes of a PuTTY entry (Connection.SubMode): its own session settings, or a session saved in PuTTY.
	public static class PuttySessionBases
	{
		public const int Session = 0;
	}
}
