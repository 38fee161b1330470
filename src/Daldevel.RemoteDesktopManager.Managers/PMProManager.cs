using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class PMProManager
	{
		/// <summary>The token is already one of the user's account tokens (case ignored).</summary>
		public static bool IsAuthTokenAlreadyInSettings(string token)
		{
			if (string.IsNullOrEmpty(token))
			{
				return false;
			}

			var tokens = DataSourceManager.UserSettings?.PMProTokenArray;
			return tokens != null && tokens.Any(t => t != null && string.Equals(t.Token, token, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>The auth token an entry stores (the account's name or its token) as this user's settings hold it; null when they hold none.</summary>
		public static string ResolveLocalToken(string storedToken)
		{
			if (string.IsNullOrEmpty(storedToken))
			{
				return null;
			}

			var tokens = DataSourceManager.UserSettings?.PMProTokenArray ?? new Business.PMProToken[0];
			var match = tokens.FirstOrDefault(t => t != null && string.Equals(t.Token, storedToken, StringComparison.OrdinalIgnoreCase))
				?? tokens.FirstOrDefault(t => t != null && string.Equals(t.Name, storedToken, StringComparison.OrdinalIgnoreCase));

			return match != null && !string.IsNullOrEmpty(match.Token) ? match.Token : null;
		}
	}
}
