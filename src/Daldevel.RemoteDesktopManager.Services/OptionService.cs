using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class OptionService : IOptionService, IService
	{
		public string ServiceName
		{
			get { return "Option Service"; }
		}

		public bool DisableAppleScript
		{
			get { return OptionManager.Options.DisableAppleScript; }
		}

		public RDPEngineMac EngineMac
		{
			get { return OptionManager.Options.EngineMac; }
		}

		public FreeRDPCodecLevel FreeRDPCodecLevel
		{
			get { return OptionManager.Options.FreeRDPCodecLevel; }
		}

		public FreeRDPGatewayTransport FreeRDPGatewayTransport
		{
			get { return OptionManager.Options.FreeRDPGatewayTransport; }
		}

		public string RDPApplicationPathOverride
		{
			get { return OptionManager.Options.RDPApplicationPathOverride; }
		}

		public bool CheckForUpdateIncludeBeta
		{
			get { return OptionManager.Options.CheckForUpdateIncludeBeta; }
		}

		public AutoUpdateType CheckForUpdateType
		{
			get { return OptionManager.Options.CheckForUpdateType; }
		}

		public ScreenConnectVersion ScreenConnectVersion
		{
			get { return OptionManager.Options.ScreenConnectVersion; }
		}

		public VNCSelectDisplayMode DefaultVNCSelectDisplayMode
		{
			get { return OptionManager.Options.DefaultVNCSelectDisplayMode; }
		}

		public ConnectionCopyParameters CopyOptionParameters
		{
			get { return OptionManager.Options.CopyOptionParameters; }
			set { OptionManager.Options.CopyOptionParameters = value; }
		}

		public bool CopyOptionResolveVariables
		{
			get { return OptionManager.Options.CopyOptionResolveVariables; }
			set { OptionManager.Options.CopyOptionResolveVariables = value; }
		}

		public bool IsProfilerLevel(ProfilerLevel level)
		{
			return Kernel.ProfileService != null && Kernel.ProfileService.IsProfilerLevel(level);
		}

		public void SaveOptions()
		{
			OptionManager.SaveOptions();
		}
	}
}
