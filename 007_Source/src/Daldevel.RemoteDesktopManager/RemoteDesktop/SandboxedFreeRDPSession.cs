// SandboxedFreeRDPSession: an RDP session run by the sandboxed FreeRDP helper process, reached through its controller.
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
