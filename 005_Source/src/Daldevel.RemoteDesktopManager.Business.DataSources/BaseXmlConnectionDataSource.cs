// A data source kept whole in one document (a local file, a Dropbox file, the online drive): the entries are
// serialized together, and encrypted with the master key when there is one.
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	[Serializable]
	public abstract class BaseXmlConnectionDataSource : BaseConnectionDataSource
	{
		private const string EncryptedMark = "ENCRYPTED:";

		private DataSourceSettings dataSourceSettings;

		public override DataSourceSettings GetDataSourceSettings()
		{
			return dataSourceSettings ?? (dataSourceSettings = base.GetDataSourceSettings());
		}

		public override void SaveDataSourceSettings(DataSourceSettings settings)
		{
			dataSourceSettings = settings;
		}

		/// <summary>The entries of the document; an empty document has none.</summary>
		protected Connection[] ReadXml(string data)
		{
			Loaded = true;
			if (string.IsNullOrWhiteSpace(data))
			{
				return new Connection[0];
			}

			data = SecondPassDecrypt(data);
			if (data.StartsWith(EncryptedMark, StringComparison.Ordinal))
			{
				data = EncryptionManager.DecryptBasic(data.Substring(EncryptedMark.Length), MasterKey.FromSecureString());
			}

			var connections = SerializationManager.LoadObjectFromString<List<Connection>>(data, true);
			return connections == null ? new Connection[0] : connections.Where(c => c != null).ToArray();
		}

		/// <summary>The document of the entries, encrypted with the master key when one is set.</summary>
		protected string WriteXml(Connection[] connections)
		{
			var data = SerializationManager.SaveObjectToString((connections ?? new Connection[0]).ToList());
			if (string.IsNullOrEmpty(data))
			{
				return data;
			}

			if (!StringUtils.IsNullOrEmpty(MasterKey))
			{
				data = EncryptedMark + EncryptionManager.EncryptBasic(data, MasterKey.FromSecureString());
			}

			return SecondPassEncrypt(data);
		}

		/// <summary>An extra encryption of the whole document that some sources add; none by default.</summary>
		protected virtual string SecondPassEncrypt(string value)
		{
			return value;
		}

		protected virtual string SecondPassDecrypt(string value)
		{
			return value;
		}
	}
}
