// Part of the remote desktop client interface shaped after the Microsoft RDP ActiveX control (MSTSCLib), which the
// embedded RDP sessions drive; the FreeRDP client implements it.

namespace Core
{
	/// <summary>The RD Gateway the connection goes through.</summary>
	public interface IMsRdpClientTransportSettings2
	{
		uint GatewayUsageMethod { get; set; }

		uint GatewayProfileUsageMethod { get; set; }

		uint GatewayCredsSource { get; set; }

		uint GatewayCredSharing { get; set; }

		string GatewayHostname { get; set; }

		string GatewayUsername { get; set; }

		string GatewayDomain { get; set; }

		string GatewayPassword { get; set; }
	}
}
