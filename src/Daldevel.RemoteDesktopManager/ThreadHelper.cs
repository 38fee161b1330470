using System.Threading;

namespace Daldevel.RemoteDesktopManager
{
	internal static class ThreadHelper
	{
		internal static void Sleep(int milliseconds)
		{
			if (milliseconds > 0)
			{
				Thread.Sleep(milliseconds);
			}
		}
	}
}
