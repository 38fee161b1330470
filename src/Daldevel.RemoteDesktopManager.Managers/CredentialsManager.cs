using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class CredentialsManager
	{
		private static readonly Dictionary<string, ExportedCredentials> suggestedCredentials = new Dictionary<string, ExportedCredentials>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The provider the data source settings name (the default one when they name none this program has).</summary>
		public static ISecurityProvider SecurityProvider
		{
			get
			{
				var service = Kernel.SecurityProviderService;
				return service != null && service.Provider != null ? service.Provider : DefaultSecurityProvider.Instance;
			}
		}

		public static void AddCredential(string key, ExportedCredentials credentials)
		{
			if (string.IsNullOrEmpty(key) || credentials == null)
			{
				return;
			}

			lock (suggestedCredentials)
			{
				suggestedCredentials[key] = credentials;
			}
		}

		/// <summary>The data source changed: the credentials the former one gave are not suggested any more.</summary>
		public static void ResetSuggestedCredentials()
		{
			lock (suggestedCredentials)
			{
				suggestedCredentials.Clear();
			}
		}
	}
}
