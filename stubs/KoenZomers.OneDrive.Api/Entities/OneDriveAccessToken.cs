// Stands in for KoenZomers.OneDrive.Api's OneDriveAccessToken: the tokens of a signed-in account.
using System;
using Newtonsoft.Json;

namespace KoenZomers.OneDrive.Api.Entities
{
	public class OneDriveAccessToken
	{
		[JsonProperty("access_token")]
		public string AccessToken { get; set; }

		[JsonProperty("refresh_token")]
		public string RefreshToken { get; set; }

		[JsonProperty("expires_in")]
		public int AccessTokenExpirationDuration { get; set; }

		[JsonIgnore]
		public DateTime ExpiresAt { get; set; }
	}
}
