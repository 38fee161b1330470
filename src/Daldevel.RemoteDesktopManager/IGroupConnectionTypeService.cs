using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IGroupConnectionTypeService : IBaseConnectionTypeService<GroupConnectionType, Daldevel.RemoteDesktopManager.Business.GroupConnectionTypeDescriptor>
	{
		bool IsCrossDepartment(string connectionSubType);
	}
}
