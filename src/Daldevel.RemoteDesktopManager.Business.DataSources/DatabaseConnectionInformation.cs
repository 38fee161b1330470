using System;
using Daldevel.RemoteDesktopManager.Managers;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class DatabaseConnectionInformation : IDisposable
	{
		public Guid ConnectionID { get; set; }

		/// <summary>The text as stored: encrypted by the security provider.</summary>
		public string Value { get; set; }

		/// <summary>The decrypted text of the entry.</summary>
		public string Data { get; set; }

		public Guid? SecurityGroup { get; set; }

		public Connection Connection { get; set; }

		public ISecurityProvider SecurityProvider { get; set; }

		public void DecryptData(BaseConnectionDataSource dataSource, bool force)
		{
			if (!force && !string.IsNullOrEmpty(Data))
			{
				return;
			}

			var provider = SecurityProvider ?? DefaultSecurityProvider.Instance;
			Data = string.IsNullOrEmpty(Value) ? null : provider.Decrypt(dataSource, Value);
		}

		public void DeserializeData(bool force)
		{
			if (!force && Connection != null)
			{
				return;
			}

			Connection = string.IsNullOrEmpty(Data) ? null : DefaultSecurityProvider.Deserialize(Data);
			if (Connection != null && SecurityGroup.HasValue)
			{
				Connection.SecurityGroup = SecurityGroup.Value;
			}
		}

		/// <summary>Decrypts and reads every row; the entries that could be read.</summary>
		public static Connection[] DecryptAndDeserializeData(BaseConnectionDataSource dataSource, List<DatabaseConnectionInformation> informations)
		{
			foreach (var information in informations)
			{
				try
				{
					information.DecryptData(dataSource, false);
					information.DeserializeData(false);
				}
				catch (Exception ex)
				{
					LogManager.LogDebug(ex);
				}
			}

			return informations.Where(i => i.Connection != null).Select(i => i.Connection).ToArray();
		}

		public void Dispose()
		{
			Value = null;
			Data = null;
		}
	}
}
