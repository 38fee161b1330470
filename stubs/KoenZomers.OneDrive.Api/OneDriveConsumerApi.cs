// OneDriveConsumerApi: a personal (Microsoft account) OneDrive.
namespace Daldevel.RemoteDesktopManager
{
	public class OneDriveConsumerApi : OneDriveApi
	{
		public OneDriveConsumerApi(string clientId, string clientSecret)
			: base(clientId, clientSecret)
		{
		}

		protected override string Tenant => "consumers";
	}
}
