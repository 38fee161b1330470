// CommonStrings: the names of the nib files that the shared views load.
namespace Daldevel.RemoteDesktopManager
{
	public static class CommonStrings
	{
		public const string nibFileTimedMessage = "TimedMessageView";
	}
}
