// IShutDownAgentProcessResult: what UIService.ShowKillAgentProcess returns: whether the agent process was shut down.
namespace Daldevel.RemoteDesktopManager
{
	public interface IShutDownAgentProcessResult
	{
		bool ProcessShutDown { get; set; }
	}
}
