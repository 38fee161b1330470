using System;
using Daldevel.Cloud.ApiWrapper;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public enum RDMOLoginResult
	{
		Success,
		GracePeriod,
		IncompleteMfa,
		InvalidLicense,
		LicenseIsDisabled,
		LicenseIsExpiredOnlyOwnerCanConnect,
		TooManyUsersForLicense,
		UserIsDisabled,
		UserIsLockedOut,
		UserNameNotFound,
		UserNotApproved,
		DataSourceNotFound,

		/// <summary>The service could not be reached or gave no answer.</summary>
		Error,
	}

	/// <summary>What the service answers to a login.</summary>
	public class RDMOLoginEntity
	{
		public RDMOLoginResult Result { get; set; }

		public string Message { get; set; }
	}

	/// <summary>What a login sends besides the credentials.</summary>
	public class RDMOLoginParameters
	{
	}

	/// <summary>Where the web client takes the sign-in settings of the cloud from.</summary>
	public interface ICloudManagerWrapper
	{
		DaldevelAuthenticationContext CreateAuthenticationContext();
	}

	public interface IRDMOClient
	{
		/// <summary>The token of the open session; empty when none is open.</summary>
		string BearerToken { get; }

		/// <summary>Set when the user cancelled the last login.</summary>
		bool UserCanceled { get; set; }

		RDMOLoginEntity Login(RDMOLoginParameters parameters, bool skipAuthentication, string applicationName = null, bool forcePrompt = false);

		/// <summary>Keeps the session of a successful login for the next calls.</summary>
		void PersistHeader(RDMOLoginEntity loginInfo);

		void ResetWebClient();

		/// <summary>Drops the token of the session so that the next call asks the service for a new one.</summary>
		void ForceTokenRefresh();

		string GetDriveConnectionsFileUrl(string fileName);
	}

	public class RDMOWebApiClient : IRDMOClient
	{
		private const string NoSession = "No session with the Remote Desktop Manager cloud is open: this build cannot sign in to it.";

		private readonly ICloudManagerWrapper cloudManager;

		public RDMOWebApiClient(ICloudManagerWrapper cloudManager)
		{
			this.cloudManager = cloudManager;
		}

		public string BearerToken => string.Empty;

		public bool UserCanceled { get; set; }

		/// <summary>Refused: the cloud cannot be reached from this build.</summary>
		public RDMOLoginEntity Login(RDMOLoginParameters parameters, bool skipAuthentication, string applicationName = null, bool forcePrompt = false)
		{
			LogManager.LogError(NoSession);
			return new RDMOLoginEntity { Result = RDMOLoginResult.Error, Message = NoSession };
		}

		/// <summary>Only a successful login has a session to keep; no login succeeds in this build.</summary>
		public void PersistHeader(RDMOLoginEntity loginInfo)
		{
			throw new InvalidOperationException(NoSession);
		}

		public void ResetWebClient()
		{
			UserCanceled = false;
		}

		/// <summary>No session is ever open in this build, so there is no token to drop.</summary>
		public void ForceTokenRefresh()
		{
			LogManager.LogDebug(NoSession);
		}

		/// <summary>Needs an open session, which this build never has.</summary>
		public string GetDriveConnectionsFileUrl(string fileName)
		{
			throw new InvalidOperationException(NoSession);
		}
	}
}
