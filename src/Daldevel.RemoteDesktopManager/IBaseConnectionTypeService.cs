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
