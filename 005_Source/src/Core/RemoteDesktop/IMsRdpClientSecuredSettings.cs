// Part of the remote desktop client interface shaped after the Microsoft RDP ActiveX control (MSTSCLib), which the
// embedded RDP sessions drive; the FreeRDP client implements it.

namespace Core
{
	/// <summary>Adds where the sound plays and where Windows key combinations go.</summary>
	public interface IMsRdpClientSecuredSettings : IMsTscSecuredSettings
	{
		int AudioRedirectionMode { get; set; }

		int KeyboardHookMode { get; set; }
	}
}
