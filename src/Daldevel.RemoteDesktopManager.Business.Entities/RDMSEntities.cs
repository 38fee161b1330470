using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	public class ConnectionInfoEntity
	{
		public Guid ID { get; set; }

		public ConnectionType ConnectionType { get; set; }

		/// <summary>The entry, serialized and encrypted by the data source's security provider.</summary>
		public string Data { get; set; }

		public string GroupMain { get; set; }

		public ConnectionMetaDataEntity MetaData { get; set; }

		public Guid SecurityGroup { get; set; }

		public Guid? RepositoryID { get; set; }
	}

	/// <summary>What the server indexes of an entry to search it without decrypting it.</summary>
	public class ConnectionMetaDataEntity
	{
		public string Name { get; set; }

		public string Group { get; set; }

		public string Description { get; set; }

		/// <summary>The entry's meta information, as XML.</summary>
		public string MetaInformation { get; set; }
	}

	public class DataSourceSettingsEntity
	{
		public bool AllowOfflineMode { get; set; }

		public int OfflineModeExpiration { get; set; }

		public Guid ConnectionCacheID { get; set; }

		public Guid IntelligentCacheID { get; set; }

		/// <summary>All the settings, serialized.</summary>
		public string Settings { get; set; }
	}

	public static class ConnectionMetaDataExtensions
	{
		public static ConnectionMetaDataEntity ToMetaDataEntity(this Connection connection)
		{
			return new ConnectionMetaDataEntity
			{
				Name = connection.Name,
				Group = connection.Group,
				Description = connection.Description,
				MetaInformation = connection.GetMetaDataString()
			};
		}
	}
}
