// The password entries of a client (or of one of its folders) on a Passportal server.
namespace Daldevel.RemoteDesktopManager.Business
{
	public class PassPortalPasswordsResult
	{
		public bool Response { get; set; }

		public string Message { get; set; }

		public PassPortalPassword[] Passwords { get; set; }
	}
}
