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

		/// <summary>True while an update is running: the views wait for its end to refresh.</summary>
		public static bool IsUpdating
		{
			get { return Volatile.Read(ref depth) > 0; }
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
