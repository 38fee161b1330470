// OneDriveForBusinessO365Api: the OneDrive for Business of an Office 365 (work or school) account, through the
// application the organization registered (its client ID and secret).
namespace Daldevel.RemoteDesktopManager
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
