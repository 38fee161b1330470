using System;
using CoreGraphics;

namespace Core
{
	/// <summary>A remote desktop (RDP) client: its connection settings, its state and its events.</summary>
	public interface IRDPClient
	{
		string Server { get; set; }
		string UserName { get; set; }
		string Domain { get; set; }
		int ColorDepth { get; set; }
		int DesktopWidth { get; set; }
		int DesktopHeight { get; set; }
		uint DesktopScaleFactor { get; set; }
		uint DeviceScaleFactor { get; set; }
		bool FullScreen { get; set; }
		string FullScreenTitle { get; set; }
		bool VMConnectMode { get; set; }
		bool SendPreconnectionPdu { get; set; }

		/// <summary>The size of the client's view.</summary>
		CGSize Size { get; }

		/// <summary>0 when disconnected, 1 when connected, 2 while connecting.</summary>
		short Connected { get; }

		/// <summary>The extended reason of the last disconnection.</summary>
		int ExtendedDisconnectReason { get; }

		IMsTscAdvancedSettings AdvancedSettings { get; }
		IMsRdpClientAdvancedSettings AdvancedSettings2 { get; }
		IMsRdpClientAdvancedSettings2 AdvancedSettings3 { get; }
		IMsRdpClientAdvancedSettings4 AdvancedSettings5 { get; }
		IMsRdpClientAdvancedSettings5 AdvancedSettings6 { get; }
		IMsRdpClientAdvancedSettings6 AdvancedSettings7 { get; }
		IMsRdpClientAdvancedSettings7 AdvancedSettings8 { get; }
		IMsRdpClientAdvancedSettings8 AdvancedSettings9 { get; }
		IMsTscSecuredSettings SecuredSettings { get; }
		IMsRdpClientSecuredSettings SecuredSettings2 { get; }
		IMsRdpClientTransportSettings2 TransportSettings2 { get; }

		event EventHandler<IMsTscAxEvents_OnDisconnectedEvent> OnDisconnected;
		event EventHandler<IMsTscAxEvents_OnFatalErrorEvent> OnFatalError;
		event EventHandler<IMsTscAxEvents_OnWarningEvent> OnWarning;

		void Connect();
		void Disconnect();
		void Focus();

		/// <summary>The text of a disconnection reason and its extended reason.</summary>
		string GetErrorDescription(uint disconnectReason, uint extendedDisconnectReason);

		/// <summary>The underlying control, for the settings not reachable from scripts (IMsRdpClientNonScriptable3).</summary>
		object GetOcx();
	}
}
