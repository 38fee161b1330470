namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class AppConstants
	{
		/// <summary>Marks where a password was appended to a user name by older versions ("user&lt;mark&gt;password").</summary>
		public const string LFEmbeddedPasswordMark = "\u001F";
	}
}
