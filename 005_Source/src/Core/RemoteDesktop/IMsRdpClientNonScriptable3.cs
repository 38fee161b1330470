// Part of the remote desktop client interface shaped after the Microsoft RDP ActiveX control (MSTSCLib), which the
// embedded RDP sessions drive; the FreeRDP client implements it.

namespace Core
{
	/// <summary>The settings of the client not reachable from scripts: drives and the connection bar text.</summary>
	public interface IMsRdpClientNonScriptable3
	{
		IMsRdpDriveCollection DriveCollection { get; }

		string ConnectionBarText { get; set; }
	}
}
