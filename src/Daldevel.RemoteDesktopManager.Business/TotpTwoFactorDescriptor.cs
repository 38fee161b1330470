using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class TotpTwoFactorDescriptor : BaseTwoFactorDescriptor
	{
		/// <summary>The codes of one step before or after the current one are taken (clocks drift).</summary>
		private const int Window = 1;

		public TotpTwoFactorDescriptor()
			: base(TwoFactorAuthenticationType.GoogleAuthenticator, "Google Authenticator")
		{
		}

		protected override string ApplicationSecret
		{
			get { return ApplicationLock.GoogleAuthenticatorKey; }
		}

		protected override bool ValidateCode(string secret, string code, BaseConnectionDataSource dataSource)
		{
			return GoogleAuthenticatorManager.IsValid(secret, code, Window);
		}
	}
}
