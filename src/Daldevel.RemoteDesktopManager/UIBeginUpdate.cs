using System;
using System.Threading;

namespace Daldevel.RemoteDesktopManager
{
	public sealed class UIBeginUpdate : IDisposable
	{
		private static int depth;
		private bool disposed;

		public UIBeginUpdate()
		{
			Interlocked.Increment(ref depth);
		}

		public void Dispose()
		{
			if (disposed)
			{
				return;
			}

			disposed = true;
			if (Interlocked.Decrement(ref depth) == 0 && Kernel.UIService != null)
			{
				Kernel.UIService.RefreshView(false);
			}
		}
	}
}
