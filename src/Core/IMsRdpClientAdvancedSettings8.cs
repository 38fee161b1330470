namespace Core
{
	/// <summary>Adds bandwidth detection and the client protocol mode.</summary>
	public interface IMsRdpClientAdvancedSettings8 : IMsRdpClientAdvancedSettings7
	{
		bool BandwidthDetection { get; set; }

		int ClientProtocolSpec { get; set; }
	}
}
