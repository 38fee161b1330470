// IConnectionDefinitionService: the service interface that ConnectionDefinitionService implements and callers reach through Kernel.ConnectionDefinitionService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IConnectionDefinitionService : IService
	{
	}
}
