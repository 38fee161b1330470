using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class SharedPasswordSecurityProviderConfiguration
	{
		public SharedPasswordSecurityProviderConfiguration()
		{
		}

		public SharedPasswordSecurityProviderConfiguration(string passphrase, bool keyDerived)
		{
			KeyDerived = keyDerived;
			KeyHash = AdvancedEncryptionManager.HashPassword(keyDerived
				? Convert.ToBase64String(AdvancedEncryptionManager.DerivePasswordWithoutSalt(passphrase))
				: passphrase);
		}

		public bool KeyDerived { get; set; }

		public string KeyHash { get; set; }
	}
}
