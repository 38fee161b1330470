// PMProManager: the user's Password Manager Pro account tokens.
using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PMProManager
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
	}
}
