namespace Daldevel.RemoteDesktopManager
{
	public static class Sessions
	{
		public static class Credentials
		{
			/// <summary>
			/// The sub-entry uses the credentials of its parent entry (the same value as the "inherited" credential source).
			/// </summary>
			public const string PasswordGeneratorID = "{00000000-0000-0000-0000-000000000001}";
		}
	}
}
