namespace Daldevel.RemoteDesktopManager
{
	public interface IReportService : IService
	{
	}
}
