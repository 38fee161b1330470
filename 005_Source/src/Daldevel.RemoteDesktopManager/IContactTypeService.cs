// IContactTypeService: the service interface that ContactTypeService implements and callers reach through Kernel.ContactTypeService.

using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IContactTypeService : IBaseConnectionTypeService<ContactConnectionType, Daldevel.RemoteDesktopManager.Business.ContactTypeDescriptor>
	{
		new Daldevel.RemoteDesktopManager.Business.ContactTypeDescriptor[] Descriptors { get; }
	}
}
