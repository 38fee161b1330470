using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IContactTypeService : IBaseConnectionTypeService<ContactConnectionType, Daldevel.RemoteDesktopManager.Business.ContactTypeDescriptor>
	{
		new Daldevel.RemoteDesktopManager.Business.ContactTypeDescriptor[] Descriptors { get; }
	}
}
