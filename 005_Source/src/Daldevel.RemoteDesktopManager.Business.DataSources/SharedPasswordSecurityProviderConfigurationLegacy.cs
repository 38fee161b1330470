// The stored configuration of the legacy shared passphrase provider: the stamp that checks a passphrase.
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
