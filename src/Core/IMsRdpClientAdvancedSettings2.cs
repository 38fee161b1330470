namespace Core
{
	/// <summary>Adds automatic reconnection.</summary>
	public interface IMsRdpClientAdvancedSettings2 : IMsRdpClientAdvancedSettings
	{
		bool EnableAutoReconnect { get; set; }
	}
}
