namespace Daldevel.RemoteDesktopManager
{
	public static class Constant
	{
		/// <summary>The browser the embedded web views present themselves as (Google refuses unknown embedded browsers).</summary>
		public const string DefaultWebViewUserAgent = "Mozilla/5.0 (Macintosh; Intel Mac OS X 10_15_7) AppleWebKit/605.1.15 (KHTML, like Gecko) Version/17.0 Safari/605.1.15";

		/// <summary>The maker's OAuth client of Google is not part of this code: none is set, and Google refuses the sign-in.</summary>
		public const string GoogleAPIClientId = "";

		public const string GoogleAPIRedirectUri = "http://127.0.0.1";

		public const string GoogleAPIResponseType = "code";

		/// <summary>Offline access: Google gives a refresh token with the code.</summary>
		public const string GoogleAPIAccessType = "offline";

		public const string GoogleAPIScope = "https%3A%2F%2Fwww.googleapis.com%2Fauth%2Fdrive";

		/// <summary>The fields the login fills, as SetElementValue knows them.</summary>
		public const string GoogleAPIUsernameControlName = "username";

		public const string GoogleAPIPasswordControlName = "password";
	}
}
