// APIHost and APPKeyValues: the Google Drive API host, the OAuth redirect address, and the OAuth app keys
// (the maker's registered keys are not part of the source: they are read from GOOGLE_DRIVE_CLIENT_ID / GOOGLE_DRIVE_CLIENT_SECRET).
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
