using System;
using System.Diagnostics;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public sealed class DebugStopwatch : IDisposable
	{
		private readonly Stopwatch stopwatch = new Stopwatch();
		private readonly string name;
		private readonly bool logStart;
		private readonly ProfilerLevel profilerLevel;
		private readonly bool logEnd;
		private bool disposed;

		internal DebugStopwatch(string name, bool logStart, ProfilerLevel profilerLevel)
			: this(name, null, logStart, true, profilerLevel)
		{
		}

		// A part of the parent's work, timed only while it runs (Run/Pause); its total is logged when disposed.
		internal DebugStopwatch(string name, DebugStopwatch parent, bool logStart, bool start, ProfilerLevel profilerLevel, bool logEnd = true)
		{
			this.logEnd = logEnd;
			this.name = parent != null ? parent.name + "/" + name : name;
			this.logStart = logStart;
			this.profilerLevel = profilerLevel;

			if (logStart)
				LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Start {0}", name), DebugLevel.Debug);

			DebugStopwatchManager.Depth++;

			if (start)
				stopwatch.Start();
		}

		public TimeSpan Elapsed
		{
			get { return stopwatch.Elapsed; }
		}

		/// <summary>Times the next stretch of the work (added to the stretches before).</summary>
		public void Run(bool restart)
		{
			if (restart)
				stopwatch.Reset();

			stopwatch.Start();
		}

		public void Pause()
		{
			stopwatch.Stop();
		}

		public void Dispose()
		{
			if (disposed)
				return;

			disposed = true;
			stopwatch.Stop();
			DebugStopwatchManager.Depth--;
			if (logEnd)
				LogManager.LogDebug(DebugStopwatchManager.IndentMessage("{0} {1} ({2}): {3} ms", logStart ? "End" : string.Empty, name, profilerLevel, stopwatch.ElapsedMilliseconds), DebugLevel.Debug);
		}
	}

	public static class DebugStopwatchManager
	{
		[ThreadStatic]
		private static int depth;

		internal static int Depth
		{
			get { return depth; }
			set { depth = Math.Max(0, value); }
		}

		public static DebugStopwatch Create(string name, bool logStart = false, ProfilerLevel profilerLevel = ProfilerLevel.Normal)
		{
			return new DebugStopwatch(name, logStart, profilerLevel);
		}

		/// <summary>
		/// A part of the parent's work, timed only between Run and Pause. topLevel logs its start; showInProfiler logs
		/// its total when it is disposed.
		/// </summary>
		public static DebugStopwatch Create(string name, DebugStopwatch parent, bool topLevel, bool showInProfiler, ProfilerLevel profilerLevel = ProfilerLevel.Normal)
		{
			return new DebugStopwatch(name, parent, topLevel, false, profilerLevel, showInProfiler);
		}

		public static string IndentMessage(string format, params object[] args)
		{
			var message = args == null || args.Length == 0 ? format : string.Format(format, args);
			return new string(' ', depth * 2) + message;
		}
	}
}
