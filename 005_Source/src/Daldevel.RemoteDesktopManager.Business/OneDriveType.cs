// The kind of OneDrive account of a OneDrive entry: a personal (consumer) one, or OneDrive for Business (Office 365).
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum OneDriveType
	{
		OneDrive = 0,
		Consumer = OneDrive,
		OneDriveForBusiness = 1,
		ForBusiness = OneDriveForBusiness,
	}
}
