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
