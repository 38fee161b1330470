using System;
using System.Security;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class SharedPasswordSecurityProvider : BaseSecurityProvider
	{
		public const string ProviderName = "SharedPassword";

		public override string Name => ProviderName;

		public SharedPasswordSecurityProviderConfiguration Configuration { get; set; }

		/// <summary>
		/// The key this provider encrypts with; when null, the one kept on this device.
		/// </summary>
		public SecureString SecureKey { get; set; }

		/// <summary>
		/// True when the key (the Base64 of the derived passphrase) matches the configuration; with assignKey, the
		/// provider then keeps it and encrypts with it.
		/// </summary>
		public bool Validate(SharedPasswordSecurityProviderConfiguration configuration, SecureString key, bool assignKey)
		{
			if (configuration == null || key == null)
			{
				return false;
			}

			var valid = Managers.AdvancedEncryptionManager.VerifyHashedPassword(configuration.KeyHash, StringUtils.FromSecureString(key));
			if (valid && assignKey)
			{
				Configuration = configuration;
				SecureKey = key;
			}

			return valid;
		}

		/// <summary>
		/// Keeps the key of the data source on this device, for the current user or, with machineScope, for the machine.
		/// </summary>
		public static void SaveKeyData(IConnectionDataSource dataSource, string key, bool machineScope)
		{
			SecurityProviderKeyStore.Save(dataSource, ProviderName, key, machineScope);
		}

		protected override string GetKey(BaseConnectionDataSource dataSource)
		{
			return SecureKey != null ? StringUtils.FromSecureString(SecureKey) : SecurityProviderKeyStore.Load(dataSource, ProviderName);
		}
	}
}
