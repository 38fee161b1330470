// SpiceworksMode: the page of the Spiceworks help desk that a Spiceworks entry opens.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum SpiceworksMode
	{
		Account,
		Device,
		Group,
		Vnc,
	}
}
