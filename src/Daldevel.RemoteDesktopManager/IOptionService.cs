using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IOptionService : IService
	{
		bool DisableAppleScript { get; }
		RDPEngineMac EngineMac { get; }
		FreeRDPCodecLevel FreeRDPCodecLevel { get; }
		FreeRDPGatewayTransport FreeRDPGatewayTransport { get; }
		string RDPApplicationPathOverride { get; }
		bool CheckForUpdateIncludeBeta { get; }
		AutoUpdateType CheckForUpdateType { get; }
		ScreenConnectVersion ScreenConnectVersion { get; }
		VNCSelectDisplayMode DefaultVNCSelectDisplayMode { get; }
		ConnectionCopyParameters CopyOptionParameters { get; set; }
		bool CopyOptionResolveVariables { get; set; }
		bool IsProfilerLevel(ProfilerLevel level);
		void SaveOptions();
	}
}
