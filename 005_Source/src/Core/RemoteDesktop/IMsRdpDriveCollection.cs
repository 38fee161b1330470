// Part of the remote desktop client interface shaped after the Microsoft RDP ActiveX control (MSTSCLib), which the
// embedded RDP sessions drive; the FreeRDP client implements it.

namespace Core
{
	/// <summary>The local drives the session may redirect.</summary>
	public interface IMsRdpDriveCollection
	{
		uint DriveCount { get; }

		IMsRdpDrive DriveByIndex(uint index);
	}
}
