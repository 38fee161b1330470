// Stands in for KoenZomers.OneDrive.Api's OneDriveForBusinessO365Api: an Office 365 account's OneDrive for Business, through the organization's application.
namespace KoenZomers.OneDrive.Api
{
	public class OneDriveForBusinessO365Api : OneDriveApi
	{
		public OneDriveForBusinessO365Api(string clientId, string clientSecret)
			: base(clientId, clientSecret)
		{
		}

		protected override string Tenant => "organizations";
	}
}
