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
