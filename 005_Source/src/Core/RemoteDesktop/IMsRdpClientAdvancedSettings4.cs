// Part of the remote desktop client interface shaped after the Microsoft RDP ActiveX control (MSTSCLib), which the
// embedded RDP sessions drive; the FreeRDP client implements it.

namespace Core
{
	/// <summary>Adds the server authentication level.</summary>
	public interface IMsRdpClientAdvancedSettings4 : IMsRdpClientAdvancedSettings3
	{
		int AuthenticationLevel { get; set; }
	}
}
