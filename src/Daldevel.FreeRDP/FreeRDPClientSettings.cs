using Core;

namespace Daldevel.FreeRDP
{
	public class FreeRDPClientSettings : IMsRdpClientAdvancedSettings8, IMsRdpClientSecuredSettings, IMsRdpClientTransportSettings2
	{
		public int Compress { get; set; }

		public int BitmapPersistence { get; set; }

		public int allowBackgroundInput { get; set; }

		public string KeyBoardLayoutStr { get; set; }

		public string PluginDlls { get; set; }

		public bool SmartSizing { get; set; }

		public int RDPPort { get; set; }

		public bool ConnectToServerConsole { get; set; }

		public bool DisplayConnectionBar { get; set; }

		public bool PinConnectionBar { get; set; }

		public string LoadBalanceInfo { get; set; }

		public int minInputSendInterval { get; set; }

		public int keepAliveInterval { get; set; }

		public int MinutesToIdleTimeout { get; set; }

		public int PerformanceFlags { get; set; }

		public string ClearTextPassword { get; set; }

		public bool EnableAutoReconnect { get; set; }

		public int AuthenticationLevel { get; set; }

		public bool RedirectDevices { get; set; }

		public bool RedirectClipboard { get; set; }

		public bool RedirectSmartCards { get; set; }

		public bool RedirectPorts { get; set; }

		public bool RedirectPrinters { get; set; }

		public bool RedirectDrives { get; set; }

		public bool ConnectToAdministerServer { get; set; }

		public bool EnableCredSspSupport { get; set; }

		public bool EnableTlsSecurity { get; set; }

		public uint NetworkConnectionType { get; set; }

		public bool RedirectDirectX { get; set; }

		public bool AudioCaptureRedirectionMode { get; set; }

		public uint AudioQualityMode { get; set; }

		public bool EnableSuperPan { get; set; }

		public uint VideoPlaybackMode { get; set; }

		public string PCB { get; set; }

		public bool NegotiateSecurityLayer { get; set; }

		public bool BandwidthDetection { get; set; }

		public int ClientProtocolSpec { get; set; }

		public string StartProgram { get; set; }

		public string WorkDir { get; set; }

		public int AudioRedirectionMode { get; set; }

		public int KeyboardHookMode { get; set; }

		public uint GatewayUsageMethod { get; set; }

		public uint GatewayProfileUsageMethod { get; set; }

		public uint GatewayCredsSource { get; set; }

		public uint GatewayCredSharing { get; set; }

		public string GatewayHostname { get; set; }

		public string GatewayUsername { get; set; }

		public string GatewayDomain { get; set; }

		public string GatewayPassword { get; set; }
	}
}
