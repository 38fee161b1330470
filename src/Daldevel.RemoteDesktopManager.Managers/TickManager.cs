using System;
using System.Collections.Generic;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class TickManager
	{
		private static readonly Dictionary<string, Timer> timers = new Dictionary<string, Timer>();

		// Repeats the action every "intervalSeconds" (or "defaultSeconds" when the interval is not positive).
		public static void AddRepeatTickAction(string name, int intervalSeconds, int defaultSeconds, Action action, bool invokeOnMainThread)
		{
			if (action == null)
				return;

			var seconds = intervalSeconds > 0 ? intervalSeconds : defaultSeconds;
			if (seconds <= 0)
				return;

			RemoveTickAction(name);

			var period = TimeSpan.FromSeconds(seconds);
			var timer = new Timer(state => Run(action, invokeOnMainThread), null, period, period);

			lock (timers)
			{
				timers[name] = timer;
			}
		}

		public static void RemoveTickAction(string name)
		{
			lock (timers)
			{
				if (timers.TryGetValue(name, out var timer))
				{
					timer.Dispose();
					timers.Remove(name);
				}
			}
		}

		private static void Run(Action action, bool invokeOnMainThread)
		{
			try
			{
				if (invokeOnMainThread)
					ThreadManager.Invoke(action, true);
				else
					action();
			}
			catch (Exception ex)
			{
				LogManager.LogDebug(ex);
			}
		}
	}
}
