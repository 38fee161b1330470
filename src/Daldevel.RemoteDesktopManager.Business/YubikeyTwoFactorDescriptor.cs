using System.Linq;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class YubikeyTwoFactorDescriptor : BaseTwoFactorDescriptor
	{
		private const int OtpLength = 44;
		private const int PublicIdLength = 12;
		private const string ModHex = "cbdefghijklnrtuv";

		public YubikeyTwoFactorDescriptor()
			: base(TwoFactorAuthenticationType.Yubikey, "Yubikey")
		{
		}

		protected override string ApplicationSecret
		{
			get { return ApplicationLock.Yubikey; }
		}

		/// <summary>A one-time password of the key (modhex, 44 characters) whose first 12 are the registered key's ID.</summary>
		protected override bool ValidateCode(string secret, string code, BaseConnectionDataSource dataSource)
		{
			if (string.IsNullOrEmpty(secret) || code == null || code.Length != OtpLength || !code.All(c => ModHex.IndexOf(c) >= 0))
			{
				return false;
			}

			var publicId = secret.Length > PublicIdLength ? secret.Substring(0, PublicIdLength) : secret;
			return code.StartsWith(publicId, System.StringComparison.Ordinal);
		}
	}
}
