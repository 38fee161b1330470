using AppKit;

namespace Daldevel.RemoteDesktopManager.Services
{
	public static class Application
	{
		public static global::Client.BaseMacClient ActiveClient { get; set; }

		public static void Shutdown()
		{
			NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication);
		}
	}
}
