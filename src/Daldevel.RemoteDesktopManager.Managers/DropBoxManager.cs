using Dropbox.Api;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class DropBoxManager
	{
		/// <summary>
		/// The key of the Dropbox app that asks for the token. The maker's registered app key is not part of the source,
		/// so the token dialog is given none and the user pastes a token generated for their own Dropbox app.
		/// </summary>
		public static string ApiKey => string.Empty;

		public static DropboxClient GetDropBoxClient(string accessToken)
		{
			return new DropboxClient(accessToken);
		}
	}
}
