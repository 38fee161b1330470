using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class AnalyticsManager
	{
		private static readonly List<DataSourceEventInfo> dataSourceEvents = new List<DataSourceEventInfo>();

		public static bool IsInitialized { get; private set; }

		public static DataSourceEventInfo[] DataSourceEvents
		{
			get
			{
				lock (dataSourceEvents)
				{
					return dataSourceEvents.ToArray();
				}
			}
		}

		public static void Initialize()
		{
			IsInitialized = true;
		}

		public static void AddDataSourceEvent(DataSourceEventInfo info)
		{
			if (!IsInitialized || info == null)
				return;

			lock (dataSourceEvents)
			{
				dataSourceEvents.Add(info);
			}

			LogManager.LogDebug(string.Format("Data source opened: {0} ({1} items)", info.TypeName, info.ItemCount), DebugLevel.DebugLow);
		}
	}
}
