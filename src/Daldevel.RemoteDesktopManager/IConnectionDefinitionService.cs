namespace Daldevel.RemoteDesktopManager
{
	public interface IConnectionDefinitionService : IService
	{
	}
}
