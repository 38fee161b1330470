// Stands in for KoenZomers.OneDrive.Api's OneDriveConsumerApi: a personal (Microsoft account) OneDrive.
namespace KoenZomers.OneDrive.Api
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
