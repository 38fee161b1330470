namespace Daldevel.RemoteDesktopManager.Business
{
	public enum RDPGatewayCredentialsSource
	{
		AskForPassword = 0,
		SmartCard = 1,
		CurrentUser = 2,
		Basic = 3,
		SelectLater = 4,
		Cookie = 5,
	}
}
