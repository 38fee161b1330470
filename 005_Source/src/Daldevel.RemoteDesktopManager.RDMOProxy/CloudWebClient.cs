// CloudWebClient: the web client of the maker's cloud that signs in with an authentication context (OpenID Connect
// through the context's browser) or with the credentials of a completed sign-in. No session with that cloud can be
// opened from this build: a login answers with an error result, as RDMOWebApiClient does.
using Daldevel.Cloud.ApiWrapper;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public class CloudWebClient
	{
		private const string NoSession = "No session with the Remote Desktop Manager cloud is open: this build cannot sign in to it.";

		public CloudWebClient(DaldevelAuthenticationContext context)
		{
			Context = context;
		}

		public DaldevelAuthenticationContext Context { get; private set; }

		/// <summary>The tokens of a completed sign-in, that the next login presents.</summary>
		public DaldevelLoginCredentials DaldevelLoginCredentials { get; set; }

		/// <summary>
		/// Logs in; with <paramref name="authenticate"/>, the user signs in first through the context's browser.
		/// Refused in this build: the result's data says why.
		/// </summary>
		public CloudResult<RDMOLoginEntity> Login(RDMOLoginParameters parameters, DaldevelAuthenticationContext context = null, bool authenticate = false)
		{
			LogManager.LogError(NoSession);
			return new CloudResult<RDMOLoginEntity>(new RDMOLoginEntity { Result = RDMOLoginResult.Error, Message = NoSession }, NoSession);
		}
	}
}
