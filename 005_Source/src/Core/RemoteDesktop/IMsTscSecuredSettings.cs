// Part of the remote desktop client interface shaped after the Microsoft RDP ActiveX control (MSTSCLib), which the
// embedded RDP sessions drive; the FreeRDP client implements it.

namespace Core
{
	/// <summary>The program started on connection.</summary>
	public interface IMsTscSecuredSettings
	{
		string StartProgram { get; set; }

		string WorkDir { get; set; }
	}
}
