using System.Collections.Generic;
using Daldevel.Cloud.ApiWrapper;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class RDMOManager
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

		/// <summary>The account of the open session; null when none is open.</summary>
		public static RDMOAccountInfo GetAccountInfo()
		{
			if (!IsLogged)
			{
				return null;
			}

			return new RDMOAccountInfo { Email = LoggedUserName, FirstName = LoggedUserName, LastName = string.Empty };
		}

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
			return Refuse("The database schema cannot be sent");
		}

		/// <summary>Signs in to the cloud: refused, the cloud cannot be reached from this build.</summary>
		public static bool Login(bool forcePrompt, bool silent)
		{
			var loginInfo = WebProxy.Login(null, silent);
			ProcessMessages(loginInfo);
			if (!silent)
			{
				Kernel.UIService?.ShowErrorMessage(loginInfo.Message);
			}

			return false;
		}

		public static void Logout(bool resetCredentials)
		{
			WebProxy.ResetWebClient();
		}

		/// <summary>Opens a ticket with the maker's support through the cloud; not opened without a session.</summary>
		public static bool OpenTicket(string tag)
		{
			return Refuse("The ticket cannot be opened");
		}

		/// <summary>Sends a message (and files) to the maker's support through the cloud; not sent without a session.</summary>
		public static bool SendSupportMessage(string subject, string body, bool showResult, IEnumerable<RDMOEmailAttachment> attachments = null)
		{
			return Refuse("The message cannot be sent");
		}

		/// <summary>Applies the user's cloud subscription as the licence: none without a session, so the licence is not changed.</summary>
		public static bool ApplyUserLicense()
		{
			return Refuse("The subscription cannot be applied");
		}

		/// <summary>
		/// Registers an enterprise serial with the vendor's service: it cannot be reached from this build, so the serial
		/// is not validated and is refused.
		/// </summary>
		public static ValidateLicenseOnlineResult SendRegistrationEnterprise(string serial, string email)
		{
			LogManager.LogError("The serial cannot be validated online: the registration service cannot be reached.");
			return ValidateLicenseOnlineResult.InvalidSerial;
		}

		/// <summary>The names of the online backups of the user's cloud account: none without a session.</summary>
		public static string[] GetBackupDataSourceNames()
		{
			if (!IsLogged)
			{
				Refuse("The online backups cannot be listed");
			}

			return new string[0];
		}

		private static bool Refuse(string what)
		{
			var message = what + ": no session with the Remote Desktop Manager cloud is open.";
			LogManager.LogError(message);
			Kernel.UIService?.ShowErrorMessage(message);
			return false;
		}
	}
}
