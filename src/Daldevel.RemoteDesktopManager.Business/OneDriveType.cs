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
