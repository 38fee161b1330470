namespace Daldevel.RemoteDesktopManager.Business
{
	public class PassPortalAuthenticationResult
	{
		public bool Response { get; set; }

		public string Message { get; set; }

		public string Token { get; set; }

		public int UserId { get; set; }
	}
}
