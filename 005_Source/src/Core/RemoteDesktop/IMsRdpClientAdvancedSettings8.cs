// Part of the remote desktop client interface shaped after the Microsoft RDP ActiveX control (MSTSCLib), which the
// embedded RDP sessions drive; the FreeRDP client implements it.

namespace Core
{
	/// <summary>Adds bandwidth detection and the client protocol mode.</summary>
	public interface IMsRdpClientAdvancedSettings8 : IMsRdpClientAdvancedSettings7
	{
		bool BandwidthDetection { get; set; }

		int ClientProtocolSpec { get; set; }
	}
}
