// FreeRDPClientFactory: the FreeRDP client of an embedded RDP session: the one run by the sandboxed helper application
// (at the path the options override, else at its usual place).
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.FreeRDP
{
	public static class FreeRDPClientFactory
	{
		public static BaseFreeRDPClient Create(Connection connection)
		{
			return new SandboxedFreeRDPClient(Kernel.OptionService.RDPApplicationPathOverride);
		}
	}
}
