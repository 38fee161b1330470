using System;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AdvancedVPNSettingsViewController")]
	public class AdvancedVPNSettingsViewController : BaseSettingsViewController
	{
		public AdvancedVPNSettingsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AdvancedVPNSettingsViewController(NSCoder coder) : base(coder)
		{
		}

		public AdvancedVPNSettingsViewController(IConnectionTypeDescriptor descriptor)
			: base(descriptor, "AdvancedVPNSettingsView", NSBundle.MainBundle)
		{
		}

		private NSObject _interfaceModel;

		/// <summary>The network interface choice, shared with the VPN page that holds this one.</summary>
		[Export("interfaceModel")]
		public NSObject InterfaceModel
		{
			get
			{
				return _interfaceModel;
			}
			set
			{
				WillChangeValue("interfaceModel");
				_interfaceModel = value;
				DidChangeValue("interfaceModel");
			}
		}

		public override void SaveConnectionFromControls(Connection connection)
		{
			var source = ConnectionModel != null ? ConnectionModel.Connection : null;
			if (connection == null || source == null || source == connection || source.VPN == null || connection.VPN == null)
			{
				return;
			}

			connection.VPN.Mode = source.VPN.Mode;
			connection.VPN.CloseMode = source.VPN.CloseMode;
			connection.VPN.DetectNetworkAdapterName = source.VPN.DetectNetworkAdapterName;
			connection.VPN.UseDynamicPort = source.VPN.UseDynamicPort;
			connection.VPN.ForceLocalhostWithDynamicPort = source.VPN.ForceLocalhostWithDynamicPort;
			connection.VPN.UseUnifiedVPN = source.VPN.UseUnifiedVPN;
		}
	}
}
