using System;

namespace Daldevel.RemoteDesktopManager
{
	public static class APIHost
	{
		public const string GoogleDrive = "www.googleapis.com";

		/// <summary>The loopback address Google sends the sign-in code to (the login view reads the code from it).</summary>
		public const string GoogleDriveOauthRedirectURI = "http://127.0.0.1";
	}

	public static class APPKeyValues
	{
		public static string GoogleDriveAppClientId => Environment.GetEnvironmentVariable("GOOGLE_DRIVE_CLIENT_ID") ?? string.Empty;

		public static string GoogleDriveAppClientSecret => Environment.GetEnvironmentVariable("GOOGLE_DRIVE_CLIENT_SECRET") ?? string.Empty;
	}
}
