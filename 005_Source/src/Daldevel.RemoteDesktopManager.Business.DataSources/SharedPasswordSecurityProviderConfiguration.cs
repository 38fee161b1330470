// The stored configuration of the shared passphrase provider: a salted hash of the key derived from the passphrase
// (or of the passphrase itself when KeyDerived is false), that checks a key without holding it.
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
