namespace Daldevel.RemoteDesktopManager.Business
{
	public class PassPortalClientsResult
	{
		public bool Response { get; set; }

		public string Message { get; set; }

		public PassPortalClient[] Clients { get; set; }
	}
}
