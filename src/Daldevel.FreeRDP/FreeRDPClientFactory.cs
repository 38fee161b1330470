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
