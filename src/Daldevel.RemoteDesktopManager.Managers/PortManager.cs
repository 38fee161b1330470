using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PortManager
	{
		public const int LastWellKnownPort = 1023;

		public const int LastRegisteredPort = 49151;

		public const int LastPort = 65535;

		private static readonly Random Random = new Random();

		/// <summary>
		/// Up to <paramref name="count"/> distinct ports between <paramref name="from"/> and <paramref name="to"/>, sorted,
		/// without the excluded ones and, when asked, without the well-known, the registered or the entries' ports.
		/// </summary>
		public static int[] RandomPorts(int from, int to, bool excludeWellKnownPorts, bool excludeRegisteredPorts, bool excludePortsUsedInSessions, int[] excludedPorts, int count)
		{
			var low = Math.Min(from, to);
			to = Math.Min(LastPort, Math.Max(0, Math.Max(from, to)));
			from = Math.Max(0, low);

			var excluded = new HashSet<int>(excludedPorts ?? new int[0]);
			if (excludePortsUsedInSessions)
			{
				excluded.UnionWith(GetPortsUsedInSessions());
			}

			var candidates = Enumerable.Range(from, to - from + 1)
				.Where(p => !(excludeWellKnownPorts && p <= LastWellKnownPort))
				.Where(p => !(excludeRegisteredPorts && p > LastWellKnownPort && p <= LastRegisteredPort))
				.Where(p => !excluded.Contains(p))
				.ToList();

			var picked = new List<int>();
			lock (Random)
			{
				while (picked.Count < count && candidates.Count > 0)
				{
					var index = Random.Next(candidates.Count);
					picked.Add(candidates[index]);
					candidates[index] = candidates[candidates.Count - 1];
					candidates.RemoveAt(candidates.Count - 1);
				}
			}

			picked.Sort();
			return picked.ToArray();
		}

		/// <summary>The ports the entries of the current data source connect to.</summary>
		public static IEnumerable<int> GetPortsUsedInSessions()
		{
			return (ConnectionManager.Connections ?? new Connection[0])
				.Where(c => c != null)
				.Select(ConnectionTypeManager.GetHostPort)
				.Where(p => p > 0)
				.Distinct();
		}
	}
}
