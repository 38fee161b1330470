// Stands in for the macOS framework: the main thread's run loop, as a queue of actions that
// NSApplication.Main runs on the thread that called it until the application terminates. On macOS the process ends
// there, so a thread that waits for the main thread does not hold the process when it exits.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Foundation
{
	public static class MainThreadQueue
	{
		static readonly Queue<Action> queue = new Queue<Action> ();
		static Thread mainThread;
		static bool stopped;
		static readonly ManualResetEvent exiting = new ManualResetEvent (false);

		static MainThreadQueue ()
		{
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => exiting.Set ();
		}

		public static bool IsMainThread => mainThread == null || Thread.CurrentThread == mainThread;

		public static bool IsStopped => stopped;

		public static void BeginInvoke (Action action)
		{
			lock (queue) {
				queue.Enqueue (action);
				Monitor.PulseAll (queue);
			}
		}

		public static void Invoke (Action action)
		{
			if (IsMainThread) {
				action ();
				return;
			}
			using (var done = new ManualResetEventSlim ()) {
				Exception error = null;
				BeginInvoke (() => {
					try { action (); } catch (Exception e) { error = e; } finally { done.Set (); }
				});
				WaitHandle.WaitAny (new [] { done.WaitHandle, exiting });
				if (error != null)
					throw error;
			}
		}

		/// <summary>Runs queued actions on the calling thread until Stop; each wait ends by the next due timer.</summary>
		public static void Run (Func<TimeSpan> nextTimer = null)
		{
			mainThread = Thread.CurrentThread;
			stopped = false;
			var previous = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext (Context.Main);
			while (true) {
				Action action = null;
				lock (queue) {
					if (stopped)
						break;
					if (queue.Count > 0)
						action = queue.Dequeue ();
					else
						Monitor.Wait (queue, (nextTimer ?? Timers.NextDue)?.Invoke () ?? TimeSpan.FromMilliseconds (50));
				}
				action?.Invoke ();
				Timers.RunDue ();
			}
			SynchronizationContext.SetSynchronizationContext (previous);
		}

		/// <summary>The main thread's synchronization context, as AppKit's: what is posted to it runs on this queue.</summary>
		sealed class Context : SynchronizationContext
		{
			internal static readonly Context Main = new Context ();

			public override void Post (SendOrPostCallback d, object state) => BeginInvoke (() => d (state));

			public override void Send (SendOrPostCallback d, object state) => Invoke (() => d (state));

			public override SynchronizationContext CreateCopy () => this;
		}

		/// <summary>Runs what is queued now and the timers that are due, then returns.</summary>
		public static void RunPending ()
		{
			while (true) {
				Action action;
				lock (queue) {
					if (queue.Count == 0)
						break;
					action = queue.Dequeue ();
				}
				action ();
			}
			Timers.RunDue ();
		}

		public static void Stop ()
		{
			lock (queue) {
				stopped = true;
				Monitor.PulseAll (queue);
			}
		}

		internal static class Timers
		{
			internal static event Action Due;

			/// <summary>How long the queue may wait before the next timer is due.</summary>
			internal static Func<TimeSpan> NextDue;

			internal static void RunDue () => Due?.Invoke ();
		}
	}
}
