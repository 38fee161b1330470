using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>A window that shows the profiler's lines.</summary>
	public interface IProfilingViewer
	{
		void AddLine(string text);

		void Show();
	}

	public static class ProfileManager
	{
		private static readonly object Lock_ = new object();
		private static readonly Dictionary<string, Stopwatch> Profiles_ = new Dictionary<string, Stopwatch>();
		private static readonly Dictionary<string, Stopwatch> Lines_ = new Dictionary<string, Stopwatch>();

		static ProfileManager()
		{
			Level = ProfilerLevel.Normal;
		}

		public static bool IsEnabled { get; set; }

		public static bool IsRemoteEnabled { get; set; }

		/// <summary>The most detailed level logged.</summary>
		public static ProfilerLevel Level { get; set; }

		public static IProfilingViewer Viewer { get; set; }

		public static bool IsProfilerLevel(ProfilerLevel level)
		{
			return IsEnabled && level <= Level;
		}

		public static void LogDebug(string text, ProfilerLevel level = ProfilerLevel.Normal)
		{
			if (IsProfilerLevel(level))
			{
				Write(text);
			}
		}

		public static void StartProfile(string name)
		{
			Start(Profiles_, name);
		}

		public static void StopProfile(string name, bool debugOnly)
		{
			var elapsed = Stop(Profiles_, name);
			if (elapsed != null && (IsEnabled || !debugOnly))
			{
				Write(string.Format("{0}: {1} ms", name, elapsed.Value.TotalMilliseconds));
			}
		}

		public static void StartProfileLine(string name)
		{
			Start(Lines_, name);
		}

		public static void StopProfileLine(string name)
		{
			var elapsed = Stop(Lines_, name);
			if (elapsed != null && IsEnabled)
			{
				Write(string.Format("  {0}: {1} ms", name, elapsed.Value.TotalMilliseconds));
			}
		}

		/// <summary>Logs the time of one profile (so far when still running).</summary>
		public static void ShowProfileTime(string name)
		{
			Stopwatch watch;
			lock (Lock_)
			{
				Profiles_.TryGetValue(name ?? string.Empty, out watch);
			}

			if (watch != null)
			{
				Write(string.Format("{0}: {1} ms", name, watch.Elapsed.TotalMilliseconds));
			}
		}

		/// <summary>Logs the time of every profile.</summary>
		public static void ShowProfiles()
		{
			List<KeyValuePair<string, Stopwatch>> profiles;
			lock (Lock_)
			{
				profiles = Profiles_.ToList();
			}

			foreach (var profile in profiles.OrderBy(p => p.Key, StringComparer.OrdinalIgnoreCase))
			{
				Write(string.Format("{0}: {1} ms", profile.Key, profile.Value.Elapsed.TotalMilliseconds));
			}
		}

		public static void ShowViewer()
		{
			Viewer?.Show();
		}

		private static void Start(Dictionary<string, Stopwatch> watches, string name)
		{
			lock (Lock_)
			{
				watches[name ?? string.Empty] = Stopwatch.StartNew();
			}
		}

		private static TimeSpan? Stop(Dictionary<string, Stopwatch> watches, string name)
		{
			Stopwatch watch;
			lock (Lock_)
			{
				if (!watches.TryGetValue(name ?? string.Empty, out watch))
				{
					return null;
				}
			}

			watch.Stop();
			return watch.Elapsed;
		}

		private static void Write(string text)
		{
			Debug.WriteLine(text);
			Viewer?.AddLine(text);
		}
	}
}
