namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class SharedPasswordSecurityProviderConfigurationLegacy
	{
		public SharedPasswordSecurityProviderConfigurationLegacy()
		{
		}

		public SharedPasswordSecurityProviderConfigurationLegacy(string passphraseStamp)
		{
			PassphraseStamp = passphraseStamp;
		}

		public string PassphraseStamp { get; set; }
	}
}
