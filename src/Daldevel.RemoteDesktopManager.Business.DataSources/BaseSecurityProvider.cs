using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public abstract class BaseSecurityProvider : ISecurityProvider
	{
		public abstract string Name { get; }

		/// <summary>
		/// The key the entries of the data source are encrypted with; null when it is not known on this device.
		/// </summary>
		protected abstract string GetKey(BaseConnectionDataSource dataSource);

		public string Encrypt(BaseConnectionDataSource dataSource, Connection connection)
		{
			if (connection == null)
			{
				return null;
			}

			return EncryptionManager.EncryptBasic(DefaultSecurityProvider.Serialize(connection), RequireKey(dataSource));
		}

		public string Decrypt(BaseConnectionDataSource dataSource, string value)
		{
			return string.IsNullOrEmpty(value) ? value : EncryptionManager.DecryptBasic(value, RequireKey(dataSource));
		}

		private string RequireKey(BaseConnectionDataSource dataSource)
		{
			var key = GetKey(dataSource);
			if (string.IsNullOrEmpty(key))
			{
				throw new InvalidOperationException(string.Format("The key of the security provider {0} is not available.", Name));
			}

			return key;
		}
	}
}
