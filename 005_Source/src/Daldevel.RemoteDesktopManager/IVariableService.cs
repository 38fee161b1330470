// IVariableService: the service interface that VariableService implements and callers reach through Kernel.VariableService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IVariableService : IService
	{
	}
}
