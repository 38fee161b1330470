// The tokens of a signed-in OneDrive account: the access token of the calls and the refresh token kept in the entry.
using System;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager
{
	public class OneDriveAccessToken
	{
		[JsonProperty("access_token")]
		public string AccessToken { get; set; }

		[JsonProperty("refresh_token")]
		public string RefreshToken { get; set; }

		[JsonProperty("expires_in")]
		public int AccessTokenExpirationDuration { get; set; }

		[JsonProperty("token_type")]
		public string TokenType { get; set; }

		[JsonIgnore]
		public DateTime ExpiresAt { get; set; }
	}
}
