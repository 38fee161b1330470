// The clients (customers) of the MSP that a Passportal user may see.
namespace Daldevel.RemoteDesktopManager.Business
{
	public class PassPortalClientsResult
	{
		public bool Response { get; set; }

		public string Message { get; set; }

		public PassPortalClient[] Clients { get; set; }
	}
}
