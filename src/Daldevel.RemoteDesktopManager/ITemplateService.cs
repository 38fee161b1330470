using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface ITemplateService : IService
	{
		SortableBindingList<Connection> Templates { get; }
		SortableBindingList<Connection> LocalTemplates { get; }
		void AddLocalTemplate(Connection connection);
		void AddSharedTemplate(Connection connection, bool addConnection = true);
		bool EditDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId = null);
		string GetTemplateName(Connection connection);
		bool HasDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId = null);
		void RemoveLocalTemplate(Connection connection);
		void RemoveSharedTemplate(Connection connection);
		void ResetDefaultTypeTemplate(string defaultTemplateTypeId);
	}
}
