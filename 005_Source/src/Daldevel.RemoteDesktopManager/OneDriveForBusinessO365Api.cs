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
