// Part of the remote desktop client interface shaped after the Microsoft RDP ActiveX control (MSTSCLib), which the
// embedded RDP sessions drive; the FreeRDP client implements it.

namespace Core
{
	/// <summary>Adds automatic reconnection.</summary>
	public interface IMsRdpClientAdvancedSettings2 : IMsRdpClientAdvancedSettings
	{
		bool EnableAutoReconnect { get; set; }
	}
}
