using System.Threading;

namespace Daldevel.RemoteDesktopManager
{
	internal static class c110af7239c1103828b5b8c776302414c
	{
		internal static void c1537c7a0f2e33fc2d8d2263a9ae53371(int milliseconds)
		{
			if (milliseconds > 0)
			{
				Thread.Sleep(milliseconds);
			}
		}
	}
}
