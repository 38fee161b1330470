// VPNManager: the VPN kinds an entry may open before its session (built in, or given by VPN add-ons), the VPNs
// opened and not closed yet, and the VPN settings an entry inherits from its folders.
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
		private static readonly Dictionary<Guid, VPNOpenResult> opened = new Dictionary<Guid, VPNOpenResult>();
		private static VPNTypeDescriptor[] descriptors;

		public static VPNTypeDescriptor[] Descriptors
		{
			get
			{
				return descriptors ?? (descriptors = Enum.GetValues(typeof(VPNApplication))
					.Cast<VPNApplication>()
					.Select(a => new VPNTypeDescriptor(a, a.ToString(), "VPN" + a))
					.ToArray());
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

			VPNOpenResult result;
			return opened.TryGetValue(connection.ID, out result) && (result.Process == null || !result.Process.HasExited);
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
					opened[connection.ID] = openResult;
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
			VPNOpenResult result;

			if (connection == null || !opened.TryGetValue(connection.ID, out result))
			{
				return false;
			}

			Guid addOnID;
			IVPNAddOn addOn;

			if (Guid.TryParse(connection.VPN.ApplicationSubType, out addOnID) && addOns.TryGetValue(addOnID, out addOn))
			{
				addOn.Close(result.VPNName, connection.VPN.AddOnProperties);
			}

			opened.Remove(connection.ID);
			return true;
		}

		private static bool ExistingSessionOpened(Connection connection)
		{
			var id = connection.VPN.ExistingSessionID;
			return id.HasValue && OpenedConnectionManager.OpenedConnections.Any(o => o.ConnectionID == id.Value);
		}
	}
}
