namespace Daldevel.RemoteDesktopManager
{
	public static class TextIDs
	{
		/// <summary>The AppleScript that fills the password of a session in Microsoft Remote Desktop
		/// (format arguments: delay, application, session name, password, certificate validation).</summary>
		public const string RDPAppleScript = "RDPAppleScript.applescript";
	}
}
