using System;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class SharedPasswordSecurityProviderConfigurationResult : SecurityProviderConfigurationResult
	{
		private readonly string passphrase;

		public SharedPasswordSecurityProviderConfigurationResult(IConnectionDataSource dataSource, string passphrase, string configuration, bool isConfigured)
			: base(dataSource, isConfigured, configuration)
		{
			this.passphrase = passphrase;
		}

		public override void Persist()
		{
			if (IsConfigured && passphrase != null)
			{
				SharedPasswordSecurityProvider.SaveKeyData(DataSource, Convert.ToBase64String(AdvancedEncryptionManager.DerivePasswordWithoutSalt(passphrase)), false);
			}
		}
	}
}
