// Part of the remote desktop client interface shaped after the Microsoft RDP ActiveX control (MSTSCLib), which the
// embedded RDP sessions drive; the FreeRDP client implements it.

namespace Core
{
	/// <summary>A local drive the session may redirect.</summary>
	public interface IMsRdpDrive
	{
		string Name { get; }

		bool RedirectionState { get; set; }
	}
}
