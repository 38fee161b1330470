namespace Core
{
	/// <summary>Adds the network type, audio and video modes, spanning and the pre-connection blob (Hyper-V).</summary>
	public interface IMsRdpClientAdvancedSettings7 : IMsRdpClientAdvancedSettings6
	{
		uint NetworkConnectionType { get; set; }

		bool RedirectDirectX { get; set; }

		bool AudioCaptureRedirectionMode { get; set; }

		uint AudioQualityMode { get; set; }

		bool EnableSuperPan { get; set; }

		uint VideoPlaybackMode { get; set; }

		string PCB { get; set; }

		bool NegotiateSecurityLayer { get; set; }
	}
}
