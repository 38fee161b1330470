using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public interface ISecurityProvider
	{
		string Name { get; }

		string Encrypt(BaseConnectionDataSource dataSource, Connection connection);

		string Decrypt(BaseConnectionDataSource dataSource, string value);
	}

	public class DefaultSecurityProvider : ISecurityProvider
	{
		public const string ProviderName = "Default";

		public static readonly DefaultSecurityProvider Instance = new DefaultSecurityProvider();

		public string Name => ProviderName;

		public string Encrypt(BaseConnectionDataSource dataSource, Connection connection)
		{
			if (connection == null)
			{
				return null;
			}

			return EncryptionManager.EncryptBasic(Serialize(connection), Key(dataSource));
		}

		public string Decrypt(BaseConnectionDataSource dataSource, string value)
		{
			return string.IsNullOrEmpty(value) ? value : EncryptionManager.DecryptBasic(value, Key(dataSource));
		}

		internal static string Serialize(Connection connection)
		{
			return SerializationManager.SaveObjectToString(connection);
		}

		internal static Connection Deserialize(string data)
		{
			return SerializationManager.LoadObjectFromString<Connection>(data, true);
		}

		private static string Key(BaseConnectionDataSource dataSource)
		{
			return (dataSource?.ID ?? Guid.Empty).ToString();
		}
	}
}
