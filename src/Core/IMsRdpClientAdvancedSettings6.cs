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
