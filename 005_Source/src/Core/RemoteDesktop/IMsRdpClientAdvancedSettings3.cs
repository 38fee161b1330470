// Part of the remote desktop client interface shaped after the Microsoft RDP ActiveX control (MSTSCLib), which the
// embedded RDP sessions drive; the FreeRDP client implements it.

namespace Core
{
	/// <summary>The third revision of the advanced settings.</summary>
	public interface IMsRdpClientAdvancedSettings3 : IMsRdpClientAdvancedSettings2
	{

	}
}
