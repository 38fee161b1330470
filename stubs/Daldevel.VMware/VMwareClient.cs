// Stands in for Daldevel.VMware, the maker's client for VMware vSphere (vCenter / ESXi). No vSphere SDK client
// ships with this build: the calls that need the server fail with an error; starting the VMware Remote Console
// hands a vmrc:// address to the system.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VimApi;

namespace Daldevel.VMware
{
	public class VMwareResult
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public string Note { get; set; }

		public VirtualMachinePowerState Status { get; set; }

		public VirtualMachineConfigSummary ConfigSummary { get; set; }

		public VirtualMachineGuestSummary GuestSummary { get; set; }

		public VirtualMachineQuickStats QuickStats { get; set; }
	}

	public class VMwareCallResult
	{
		public bool Success { get; set; }

		public Exception Error { get; set; }
	}

	public class VMwareClient
	{
		private readonly string server;
		private readonly string userName;

		public VMwareClient(string server, string userName, string password)
		{
			this.server = server;
			this.userName = userName;
		}

		public List<VMwareResult> GetVMList()
		{
			throw NoServer();
		}

		public VMwareResult GetVM(string id)
		{
			throw NoServer();
		}

		public VMwareResult GetVMFromName(string name)
		{
			throw NoServer();
		}

		public ManagedObjectReference PowerOnVM(VMwareResult vm)
		{
			throw NoServer();
		}

		public ManagedObjectReference PowerOffVM(VMwareResult vm)
		{
			throw NoServer();
		}

		public ManagedObjectReference SuspendVM(VMwareResult vm)
		{
			throw NoServer();
		}

		public void RestartGuest(VMwareResult vm)
		{
			throw NoServer();
		}

		public void ShutdownGuest(VMwareResult vm)
		{
			throw NoServer();
		}

		public void UntilTaskComplete(ManagedObjectReference task, Action completed)
		{
			throw NoServer();
		}

		public VirtualMachineTicket AcquireWebMksTicket(string vmId)
		{
			throw NoServer();
		}

		/// <summary>Opens the VMware Remote Console on the machine through its vmrc:// address.</summary>
		public VMwareCallResult StartVMRC(VMwareResult vm)
		{
			try
			{
				string user = string.IsNullOrEmpty(userName) ? string.Empty : Uri.EscapeDataString(userName) + "@";
				string url = string.Format("vmrc://{0}{1}/?moid={2}", user, server, Uri.EscapeDataString(vm.Id ?? string.Empty));
				string opener = Environment.OSVersion.Platform == PlatformID.Unix ? "xdg-open" : null;
				using (opener == null ? Process.Start(url) : Process.Start(opener, "\"" + url + "\""))
				{
				}
				return new VMwareCallResult { Success = true };
			}
			catch (Exception ex)
			{
				return new VMwareCallResult { Success = false, Error = ex };
			}
		}

		private Exception NoServer()
		{
			return new NotSupportedException(string.Format("The vSphere server {0} cannot be reached: this build has no vSphere SDK client.", server));
		}
	}
}
