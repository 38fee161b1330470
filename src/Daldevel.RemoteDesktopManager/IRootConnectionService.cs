using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IRootConnectionService : IService
	{
		bool CanAddInRoot { get; }
		bool CanEditRoot { get; }
		Connection RootConnection { get; }
		void Save(Connection connection);
	}
}
