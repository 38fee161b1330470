// The wait indicator for the time of a using block: the UI's wait progress with a message (after a delay), or with
// none while the program is busy (the wait cursor of other systems).
using System;

namespace Daldevel.RemoteDesktopManager
{
	public class WaitProgressHandler : IDisposable
	{
		private bool disposed;

		public WaitProgressHandler(string message, int delay)
		{
			Kernel.UIService?.ShowWaitProgress(message ?? string.Empty, delay);
		}

		public void Dispose()
		{
			if (disposed)
			{
				return;
			}

			disposed = true;
			Kernel.UIService?.HideWaitProgress();
		}
	}

	public class WaitCursor : WaitProgressHandler
	{
		public WaitCursor() : base(string.Empty, 0)
		{
		}
	}
}
