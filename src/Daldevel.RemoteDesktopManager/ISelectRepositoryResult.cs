namespace Daldevel.RemoteDesktopManager
{
	public interface ISelectRepositoryResult
	{
		bool Canceled { get; set; }

		Daldevel.RemoteDesktopManager.Business.Entities.RepositoryEntity Repository { get; set; }
	}
}
