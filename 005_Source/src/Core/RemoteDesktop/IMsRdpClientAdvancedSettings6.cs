// Part of the remote desktop client interface shaped after the Microsoft RDP ActiveX control (MSTSCLib), which the
// embedded RDP sessions drive; the FreeRDP client implements it.

namespace Core
{
	/// <summary>Adds administration sessions and the security layers (CredSSP, TLS).</summary>
	public interface IMsRdpClientAdvancedSettings6 : IMsRdpClientAdvancedSettings5
	{
		bool ConnectToAdministerServer { get; set; }

		bool EnableCredSspSupport { get; set; }

		bool EnableTlsSecurity { get; set; }
	}
}
