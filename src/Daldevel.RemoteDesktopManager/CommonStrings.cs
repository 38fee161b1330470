namespace Daldevel.RemoteDesktopManager
{
	public static class CommonStrings
	{
		public const string nibFileTimedMessage = "TimedMessageView";
	}
}
