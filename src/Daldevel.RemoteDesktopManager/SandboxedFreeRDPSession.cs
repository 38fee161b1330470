namespace Daldevel.RemoteDesktopManager
{
	internal class SandboxedFreeRDPSession
	{
		public SandboxedFreeRDPSession(RdpController controller)
		{
			Controller = controller;
		}

		/// <summary>The link to the helper process: input goes out through it, the desktop and cursor come back.</summary>
		public RdpController Controller { get; private set; }
	}
}
