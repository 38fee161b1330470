using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class VPNManager
	{
		private static readonly Dictionary<Guid, IVPNAddOn> addOns = new Dictionary<Guid, IVPNAddOn>();
		// The VPNs open, by their settings (entries with the same VPN settings, as those of a folder that gives its
		// entries its VPN, share one VPN).
		private static readonly Dictionary<string, OpenedVPN> opened = new Dictionary<string, OpenedVPN>();
		private static VPNTypeDescriptor[] descriptors;

		public static VPNTypeDescriptor[] Descriptors
		{
			get
			{
				if (descriptors == null)
				{
					// the kinds that have their own descriptor (the one their editor is marked for) are listed by it
					var own = new VPNTypeDescriptor[] { new ProxyTunnelVPNTypeDescriptor(), new SonicWallVPNTypeDescriptor() };
					descriptors = Enum.GetValues(typeof(VPNApplication))
						.Cast<VPNApplication>()
						.Select(a => own.FirstOrDefault(d => d.Application == a) ?? new VPNTypeDescriptor(a, a.ToString(), "VPN" + a))
						.ToArray();
				}

				return descriptors;
			}
		}

		public static void RegisterAddOn(IVPNAddOn vpnAddOn, bool isAddOn)
		{
			if (vpnAddOn != null)
			{
				addOns[vpnAddOn.AddOnID] = vpnAddOn;
			}
		}

		public static VPNTypeDescriptor Find(VPNApplication application, string applicationSubType)
		{
			return Descriptors.FirstOrDefault(d => d.ConnectionType == application);
		}

		/// <summary>
		/// The VPN of the entry is open (by this program, or the session it relies on is open).
		/// </summary>
		public static bool IsOpened(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			if (connection.VPN.Application == VPNApplication.ExistingSession)
			{
				return ExistingSessionOpened(connection);
			}

			OpenedVPN vpn;
			lock (opened)
			{
				return opened.TryGetValue(Key(connection), out vpn) && vpn.IsUp;
			}
		}

		/// <summary>
		/// The VPN of the entry was to close with a session while other sessions still needed it: it closes with the last.
		/// </summary>
		public static bool IsClosing(Connection connection)
		{
			OpenedVPN vpn;
			lock (opened)
			{
				return connection != null && opened.TryGetValue(Key(connection), out vpn) && vpn.Closing;
			}
		}

		/// <summary>
		/// An entry whose VPN mode is inherited takes the VPN settings of the closest folder above it that has its own.
		/// </summary>
		public static void ApplyInheritedVPN(Connection connection)
		{
			if (connection == null || (connection.VPN.Mode != VPNMode.Inherited && connection.VPN.Mode != VPNMode.Inherit))
			{
				return;
			}

			var folders = GroupConnectionTypeManager.GetInheritedGroups(connection, true, false);

			for (var i = folders.Length - 1; i >= 0; i--)
			{
				var vpn = folders[i].VPN;

				if (vpn != null && vpn.Mode != VPNMode.Inherited && vpn.Mode != VPNMode.Inherit)
				{
					connection.VPN = vpn.Clone();
					return;
				}
			}

			connection.VPN.Mode = VPNMode.None;
			connection.VPN.Enabled = false;
		}

		/// <summary>
		/// Opens the VPN of the entry: through the VPN add-on that the entry names, or the session it relies on.
		/// </summary>
		public static VpnResult OpenVPN(Connection connection)
		{
			var result = new VpnResult { ForceLocalhost = connection.VPN.ForceLocalhostWithDynamicPort };

			if (connection.VPN.Application == VPNApplication.ExistingSession)
			{
				result.Opened = ExistingSessionOpened(connection);
				return result;
			}

			Guid addOnID;
			IVPNAddOn addOn;

			if (!Guid.TryParse(connection.VPN.ApplicationSubType, out addOnID) || !addOns.TryGetValue(addOnID, out addOn))
			{
				LogManager.LogInfo("No VPN add-on on this computer opens a " + connection.VPN.Application + " VPN.");
				return result;
			}

			try
			{
				var openResult = addOn.Open(connection.VPN.AddOnProperties);

				if (openResult != null)
				{
					lock (opened)
					{
						opened[Key(connection)] = new OpenedVPN { ConnectionID = connection.ID, Result = openResult };
					}

					result.Opened = true;
					result.Process = openResult.Process;
				}
			}
			catch (Exception ex)
			{
				LogManager.LogError(ex);
			}

			return result;
		}

		/// <summary>
		/// Closes the VPN that was opened for the entry (kept open while other sessions need it unless forced).
		/// </summary>
		public static bool CloseVPN(Connection connection, bool forceClose = false)
		{
			if (connection == null)
			{
				return false;
			}

			var key = Key(connection);
			var needed = !forceClose && OpenedConnectionManager.OpenedEntries.Any(c => c.VPN.Enabled && Key(c) == key);
			OpenedVPN vpn;

			lock (opened)
			{
				if (!opened.TryGetValue(key, out vpn))
				{
					return false;
				}

				if (needed)
				{
					vpn.Closing = true;
					return false;
				}

				opened.Remove(key);
			}

			Guid addOnID;
			IVPNAddOn addOn;

			if (Guid.TryParse(connection.VPN.ApplicationSubType, out addOnID) && addOns.TryGetValue(addOnID, out addOn))
			{
				addOn.Close(vpn.Result.VPNName, connection.VPN.AddOnProperties);
			}

			return true;
		}

		private static string Key(Connection connection)
		{
			return connection.VPN.Application + "|" + connection.VPN.ApplicationSubType + "|" + connection.VPN.AddOnProperties;
		}

		private class OpenedVPN
		{
			public Guid ConnectionID;
			public VPNOpenResult Result;
			public bool Closing;

			public bool IsUp
			{
				get { return Result.Process == null || !Result.Process.HasExited; }
			}
		}

		private static bool ExistingSessionOpened(Connection connection)
		{
			var id = connection.VPN.ExistingSessionID;
			return id.HasValue && OpenedConnectionManager.OpenedConnections.Any(o => o.ConnectionID == id.Value);
		}
	}
}
