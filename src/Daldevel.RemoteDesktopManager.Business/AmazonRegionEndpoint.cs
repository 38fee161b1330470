namespace Daldevel.RemoteDesktopManager.Business
{
	// The AWS region that an AWS entry (or the options, for Default) opens its console on.
	public enum AmazonRegionEndpoint
	{
		Default,
		USEast1,
		USEast2,
		USWest1,
		USWest2,
		CACentral1,
		SAEast1,
		EUCentral1,
		EUWest1,
		EUWest2,
		EUWest3,
		EUNorth1,
		APNortheast1,
		APNortheast2,
		APNortheast3,
		APSouth1,
		APSoutheast1,
		APSoutheast2,
		CNNorth1,
		CNNorthWest1,
		USGovCloudWest1,
	}
}
