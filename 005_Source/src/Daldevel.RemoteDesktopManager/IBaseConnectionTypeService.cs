// IBaseConnectionTypeService: what every service over a family of entry types offers (the type descriptors, and finding one by type and sub-type).
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IBaseConnectionTypeService : IService
	{
		IConnectionTypeDescriptor[] Descriptors { get; }
	}

	public interface IBaseConnectionTypeService<TConnectionType, TDescriptor> : IBaseConnectionTypeService
	{
		new TDescriptor[] Descriptors { get; }

		TDescriptor Find(TConnectionType connectionType, string connectionSubType);

		string GetTypeID(TConnectionType connectionType, string connectionSubType);
	}
}
