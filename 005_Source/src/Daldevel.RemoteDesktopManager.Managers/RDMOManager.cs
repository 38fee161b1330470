// RDMOManager: the session of the maker's cloud (Remote Desktop Manager Online, the online drive, the Hub). This build
// cannot sign in to that cloud, so no session is ever open and what needs one is refused with a message.
using Daldevel.Cloud.ApiWrapper;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class RDMOManager
	{
		private static IRDMOClient webProxy;

		/// <summary>Where the cloud's web client takes its sign-in settings.</summary>
		public class CloudManagerWrapper : ICloudManagerWrapper
		{
			public DaldevelAuthenticationContext CreateAuthenticationContext()
			{
				return new DaldevelAuthenticationContext();
			}
		}

		public static bool IsLogged => false;

		public static string LoggedUserName => string.Empty;

		public static IRDMOClient WebProxy => webProxy ?? (webProxy = new RDMOWebApiClient(new CloudManagerWrapper()));

		/// <summary>Shows what the cloud said about a refused login.</summary>
		public static void ProcessMessages(RDMOLoginEntity loginInfo)
		{
			if (loginInfo == null || loginInfo.Result == RDMOLoginResult.Success || string.IsNullOrEmpty(loginInfo.Message))
			{
				return;
			}

			LogManager.LogInfo(loginInfo.Message);
		}

		/// <summary>Sends the database schema to the maker's support through the cloud; not sent without a session.</summary>
		public static bool SendSchemaMessage(string schema, string body)
		{
			const string message = "The database schema cannot be sent: no session with the Remote Desktop Manager cloud is open.";
			LogManager.LogError(message);
			Kernel.UIService?.ShowErrorMessage(message);
			return false;
		}
	}
}
