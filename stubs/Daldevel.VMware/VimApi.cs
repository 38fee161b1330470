// Stands in for the vSphere SDK types (namespace VimApi) that Daldevel.VMware hands to its callers.
namespace VimApi
{
	public enum VirtualMachinePowerState
	{
		poweredOff,
		poweredOn,
		suspended
	}

	public class VirtualMachineQuickStats
	{
		public int guestMemoryUsage { get; set; }

		public int hostMemoryUsage { get; set; }

		public int overallCpuUsage { get; set; }
	}

	public class VirtualMachineConfigSummary
	{
		public int memorySizeMB { get; set; }

		public string vmPathName { get; set; }
	}

	public class VirtualMachineGuestSummary
	{
		public string toolsRunningStatus { get; set; }

		public string toolsVersionStatus2 { get; set; }
	}

	public class VirtualMachineTicket
	{
		public string host { get; set; }

		public string ticket { get; set; }
	}

	/// <summary>A server-side object, here the task that a power operation starts.</summary>
	public class ManagedObjectReference
	{
		public string type { get; set; }

		public string Value { get; set; }
	}
}
