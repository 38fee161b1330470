using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ThreadManager
	{
		public interface IThreadTool
		{
			bool IsMain { get; }

			void DoInvokeOnMainThread(Action action);
		}

		private static IThreadTool tool;

		private static readonly ConcurrentDictionary<Timer, bool> pendingTimers = new ConcurrentDictionary<Timer, bool>();

		public static void RegisterTool(IThreadTool threadTool)
		{
			tool = threadTool;
		}

		// Runs the action on the main thread and waits for it; "async" only queues it.
		public static void Invoke(Action action, bool async = false)
		{
			if (action == null)
				return;

			if (tool == null || tool.IsMain)
			{
				action();
				return;
			}

			if (async)
				InvokeAsync(action);
			else
				tool.DoInvokeOnMainThread(action);
		}

		public static T InvokeAndReturn<T>(Func<T> func, bool async = false)
		{
			var result = default(T);
			Invoke(() => result = func(), false);
			return result;
		}

		public static void InvokeAsync(Action action)
		{
			Task.Run(() => Invoke(action));
		}

		public static void ExecuteInBackground(Action<object> action, object state = null)
		{
			ThreadPool.QueueUserWorkItem(o => action(o), state);
		}

		// Runs the action on the main thread once the given delay has passed.
		public static void Push(Action action, int seconds)
		{
			Timer timer = null;
			timer = new Timer(o =>
			{
				bool removed;
				pendingTimers.TryRemove(timer, out removed);
				timer.Dispose();
				Invoke(action);
			}, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
			pendingTimers[timer] = true;
			timer.Change(TimeSpan.FromSeconds(Math.Max(0, seconds)), Timeout.InfiniteTimeSpan);
		}
	}
}
