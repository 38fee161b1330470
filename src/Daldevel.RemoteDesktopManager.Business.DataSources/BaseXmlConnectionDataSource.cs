using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	[Serializable]
	public abstract class BaseXmlConnectionDataSource : BaseConnectionDataSource
	{
		private const string EncryptedMark = "ENCRYPTED:";
		private const string CompressedMark = "COMPRESSED:";

		private DataSourceSettings dataSourceSettings;

		/// <summary>The document is kept compressed (gzip, in Base64).</summary>
		public bool CompressContent { get; set; }

		/// <summary>The master key kept (encrypted) with the source's settings when the user is not asked for it.</summary>
		public string SafeMasterKeyPassword { get; set; }

		[XmlIgnore]
		public string MasterKeyPassword
		{
			get { return string.IsNullOrEmpty(SafeMasterKeyPassword) ? string.Empty : EncryptionManager.DecryptBasic(SafeMasterKeyPassword, ID.ToString()); }
			set { SafeMasterKeyPassword = string.IsNullOrEmpty(value) ? string.Empty : EncryptionManager.EncryptBasic(value, ID.ToString()); }
		}

		/// <summary>The key the document was encrypted with before the master key changed; read with it until saved again.</summary>
		[XmlIgnore]
		public SecureString OldMasterKey { get; set; }

		/// <summary>The master key in use: the one entered, else the one kept with the settings.</summary>
		protected string CurrentMasterKey
		{
			get
			{
				var key = MasterKey.FromSecureString();
				return string.IsNullOrEmpty(key) && !PromptForMasterKeyPassword ? MasterKeyPassword : key;
			}
		}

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
				data = DecryptDocument(data.Substring(EncryptedMark.Length));
			}

			if (data.StartsWith(CompressedMark, StringComparison.Ordinal))
			{
				data = Decompress(data.Substring(CompressedMark.Length));
			}

			List<Connection> connections;
			try
			{
				connections = SerializationManager.LoadObjectFromString<List<Connection>>(data, true);
			}
			catch (InvalidOperationException ex)
			{
				throw new XmlDeserializationException("The entries of the data source could not be read: " + (ex.InnerException ?? ex).Message, ex);
			}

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

			if (CompressContent)
			{
				data = CompressedMark + Compress(data);
			}

			var key = CurrentMasterKey;
			if (!string.IsNullOrEmpty(key))
			{
				data = EncryptedMark + EncryptionManager.EncryptBasic(data, key);
			}

			return SecondPassEncrypt(data);
		}

		private static string Compress(string text)
		{
			using (var memory = new MemoryStream())
			{
				using (var gzip = new GZipStream(memory, CompressionMode.Compress))
				{
					var bytes = Encoding.UTF8.GetBytes(text);
					gzip.Write(bytes, 0, bytes.Length);
				}

				return Convert.ToBase64String(memory.ToArray());
			}
		}

		private static string Decompress(string base64)
		{
			using (var gzip = new GZipStream(new MemoryStream(Convert.FromBase64String(base64)), CompressionMode.Decompress))
			using (var reader = new StreamReader(gzip, Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}

		/// <summary>
		/// Decrypts with the current master key, which is then the one in use (also when kept with the settings only), or
		/// with the previous one while the document still has it.
		/// </summary>
		private string DecryptDocument(string data)
		{
			try
			{
				var key = CurrentMasterKey;
				var text = EncryptionManager.DecryptBasic(data, key);
				MasterKey = key.ToSecureString();
				return text;
			}
			catch (Exception) when (OldMasterKey != null)
			{
				return EncryptionManager.DecryptBasic(data, OldMasterKey.FromSecureString());
			}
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
