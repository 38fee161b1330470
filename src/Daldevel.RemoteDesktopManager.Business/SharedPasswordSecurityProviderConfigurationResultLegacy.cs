using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class SharedPasswordSecurityProviderConfigurationResultLegacy : SecurityProviderConfigurationResult
	{
		private readonly string passphrase;

		public SharedPasswordSecurityProviderConfigurationResultLegacy(IConnectionDataSource dataSource, string passphrase, string configuration)
			: base(dataSource, true, configuration)
		{
			this.passphrase = passphrase;
		}

		public override void Persist()
		{
			if (passphrase != null)
			{
				SharedPasswordSecurityProviderLegacy.SaveKeyData(DataSource, passphrase);
			}
		}
	}
}
