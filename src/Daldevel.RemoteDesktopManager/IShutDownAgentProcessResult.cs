namespace Daldevel.RemoteDesktopManager
{
	public interface IShutDownAgentProcessResult
	{
		bool ProcessShutDown { get; set; }
	}
}
