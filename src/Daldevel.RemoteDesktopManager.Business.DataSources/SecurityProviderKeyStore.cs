using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	internal static class SecurityProviderKeyStore
	{
		private static string GetPath(IDataSource dataSource, string providerName)
		{
			var id = dataSource != null ? dataSource.ID : Guid.Empty;
			return Path.Combine(FileManager.LocalApplicationDirectory, "SecurityProviders", id.ToString("N") + "." + providerName + ".key");
		}

		public static void Save(IDataSource dataSource, string providerName, string key, bool machineScope)
		{
			var path = GetPath(dataSource, providerName);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			var scope = machineScope ? DataProtectionScope.LocalMachine : DataProtectionScope.CurrentUser;
			var data = ProtectedData.Protect(Encoding.UTF8.GetBytes(key ?? string.Empty), null, scope);
			File.WriteAllText(path, (machineScope ? "M:" : "U:") + Convert.ToBase64String(data));
		}

		/// <summary>
		/// The key kept for the data source; null when none is kept or it cannot be read any more.
		/// </summary>
		public static string Load(IDataSource dataSource, string providerName)
		{
			var path = GetPath(dataSource, providerName);
			if (!File.Exists(path))
			{
				return null;
			}

			try
			{
				var text = File.ReadAllText(path);
				var scope = text.StartsWith("M:", StringComparison.Ordinal) ? DataProtectionScope.LocalMachine : DataProtectionScope.CurrentUser;
				var data = ProtectedData.Unprotect(Convert.FromBase64String(text.Substring(2)), null, scope);
				return Encoding.UTF8.GetString(data);
			}
			catch (Exception ex) when (ex is CryptographicException || ex is FormatException || ex is IOException)
			{
				return null;
			}
		}
	}
}
