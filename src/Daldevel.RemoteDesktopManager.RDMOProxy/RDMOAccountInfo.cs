namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public class RDMOAccountInfo
	{
		public string Email { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }
	}
}
