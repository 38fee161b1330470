namespace Daldevel.RemoteDesktopManager.Business
{
	public class PassPortalPasswordsResult
	{
		public bool Response { get; set; }

		public string Message { get; set; }

		public PassPortalPassword[] Passwords { get; set; }
	}
}
