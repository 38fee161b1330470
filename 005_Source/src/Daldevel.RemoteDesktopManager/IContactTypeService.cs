// IContactTypeService: the service interface that ContactTypeService implements and callers reach through Kernel.ContactTypeService.

namespace Daldevel.RemoteDesktopManager
{
	public interface IContactTypeService : IService
	{
		Daldevel.RemoteDesktopManager.Business.ContactTypeDescriptor[] Descriptors { get; }
	}
}
