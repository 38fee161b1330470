namespace Daldevel.RemoteDesktopManager
{
	// Values that the native Apple Remote Desktop client reads: the kind of server it talks to.
	public static class RDMTypeMapping
	{
		public const uint ARD_Flavor_MacOSX = 1;
	}
}
