// The account of the user signed in to the maker's cloud, as the menus show it.
namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public class RDMOAccountInfo
	{
		public string Email { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }
	}
}
