// c110af7239c1103828b5b8c776302414c: the obfuscated build's small threading helper. Its one caller (the iDRAC web
// editor's auto-submit) waits with it for the login page to settle before sending ENTER: it blocks the calling thread
// for the given number of milliseconds.
using System.Threading;

namespace A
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
