namespace Core
{
	/// <summary>The advanced settings of the RDP client: connection bar, ports, timers, password.</summary>
	public interface IMsRdpClientAdvancedSettings : IMsTscAdvancedSettings
	{
		bool SmartSizing { get; set; }

		int RDPPort { get; set; }

		bool ConnectToServerConsole { get; set; }

		bool DisplayConnectionBar { get; set; }

		bool PinConnectionBar { get; set; }

		string LoadBalanceInfo { get; set; }

		int minInputSendInterval { get; set; }

		int keepAliveInterval { get; set; }

		int MinutesToIdleTimeout { get; set; }

		int PerformanceFlags { get; set; }

		string ClearTextPassword { get; set; }
	}
}
