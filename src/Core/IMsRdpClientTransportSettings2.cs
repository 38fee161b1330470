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
