using System;
using System.Linq;
using System.Threading;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class VPNManager
	{
		/// <summary>The folders among the entries that set a VPN of their own (their entries may inherit it), by name.</summary>
		public static string[] GetAllVPNGroupName(Connection[] connections)
		{
			return (connections ?? new Connection[0])
				.Where(c => c != null && c.ConnectionType == ConnectionType.Group && c.VPN != null && c.VPN.Enabled
					&& c.VPN.Mode != VPNMode.Inherited && c.VPN.Mode != VPNMode.Inherit && c.VPN.Mode != VPNMode.None)
				.Select(c => c.Group)
				.Where(g => !string.IsNullOrEmpty(g))
				.Distinct(StringComparer.CurrentCultureIgnoreCase)
				.OrderBy(g => g, StringComparer.CurrentCultureIgnoreCase)
				.ToArray();
		}

		/// <summary>The VPNs this program opened and that are still up.</summary>
		public static OpenedConnection[] GetOpenedConnections()
		{
			lock (opened)
			{
				return opened.Values
					.Where(o => o.IsUp)
					.Select(o =>
					{
						var connection = ConnectionManager.FindConnection(o.ConnectionID.ToString());
						return new OpenedConnection
						{
							ConnectionID = o.ConnectionID,
							ID = o.ConnectionID.ToString(),
							Title = !string.IsNullOrEmpty(o.Result.VPNName) ? o.Result.VPNName : (connection != null ? connection.Name : string.Empty),
							StartTime = o.Result.Process != null ? o.Result.Process.StartTime : DateTime.MinValue,
							OpenedMode = "VPN",
						};
					})
					.ToArray();
			}
		}

		/// <summary>The data source settings leave this VPN kind out.</summary>
		public static bool IsExcludedType(VPNTypeDescriptor vpnTypeDescriptor)
		{
			var settings = ConnectionManager.DataSourceSettings;
			return vpnTypeDescriptor != null && settings != null && settings.ExcludedTypes != null
				&& settings.ExcludedTypes.Contains(vpnTypeDescriptor.TypeID, StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>A session entry, whose open session another entry may use as its VPN.</summary>
		public static bool IsLinkableVPN(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			switch (connection.ConnectionType)
			{
				case ConnectionType.Group:
				case ConnectionType.Credential:
				case ConnectionType.DataEntry:
				case ConnectionType.Contact:
				case ConnectionType.Document:
					return false;
				default:
					return true;
			}
		}

		/// <summary>Waits the seconds the VPN needs to come up before the session is opened.</summary>
		public static void ShowWaitVPN(int waitTime)
		{
			if (waitTime <= 0)
			{
				return;
			}

			LogManager.LogDebug("Waiting " + waitTime + " s for the VPN to come up.", DebugLevel.Info);
			Thread.Sleep(TimeSpan.FromSeconds(waitTime));
		}
	}
}
