namespace Daldevel.RemoteDesktopManager
{
	public static class DvlsXpc
	{
		/// <summary>The service of the FreeRDP helper (rdm.rdp).</summary>
		public const string RdpIpcServiceName = "eu.daldevel.RemoteDesktopManager.rdp";
	}
}
